/*
 * An obstacle feature that adds no members to Feature2D.
 */
using ObraZo.Hydro2D.Features;

namespace ObraZo.Hydro2D
{
    public class Obstacle2D : Feature2D
    {
    }
}
