/*
 * Turns an enum type into a list of KeyValuePair<Enum, string> entries, pairing each value with
 * its description text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class EnumHelper
    {
        public static IList ToList(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            ArrayList list = new ArrayList();
            // Enum.GetValues throws ArgumentException when type is not an enum. Values keep the
            // order GetValues returns them in.
            Array enumValues = Enum.GetValues(type);
            foreach (Enum value in enumValues)
            {
                list.Add(new KeyValuePair<Enum, string>(value, EnumDescriptionAttributeTypeConverter.GetEnumDescription(value)));
            }
            return list;
        }
    }
}
