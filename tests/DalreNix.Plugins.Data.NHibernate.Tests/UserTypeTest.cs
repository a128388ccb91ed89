/*
 * Checks that ObjectStateUserType compares object states by their bytes, not just by hash code.
 */
using DalreNix.Plugins.Data.NHibernate.UserTypes;
using Xunit;

namespace DalreNix.Plugins.Data.NHibernate.Tests
{
    public class UserTypeTest
    {
        [Fact]
        public void StatesWithEqualHashCodesButOtherBytesDiffer()
        {
            // {1, 40} and {2, 9} have the same hash code (17 * 31 + b0) * 31 + b1
            var userType = new ObjectStateUserType();
            // Both arrays give (17 * 31 + 1) * 31 + 40 = (17 * 31 + 2) * 31 + 9 = 16408.
            Assert.False(userType.Equals(new ObjectState(new byte[] { 1, 40 }), new ObjectState(new byte[] { 2, 9 })));
            Assert.True(userType.Equals(new ObjectState(new byte[] { 1, 40 }), new ObjectState(new byte[] { 1, 40 })));
        }
    }
}
