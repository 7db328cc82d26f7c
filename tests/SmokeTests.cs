using Net.LorreNo.DataAccess;
using Xunit;
namespace Net.LorreNo.Tests
{
    [Collection("db")]
    public class SmokeTests
    {
        [Fact]
        public void Smoke() { Assert.Equal(11, PermissionDA.GetPermissions().Tables[0].Rows.Count); }
    }
}
