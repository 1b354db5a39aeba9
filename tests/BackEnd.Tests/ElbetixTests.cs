using System.Configuration;
using Xunit;
using ProxyElbetix.Entities.Helpers;

namespace BackEnd.Tests
{
    public class ElbetixTests
    {
        [Fact]
        public void BaseUrlComesFromItsSetting()
        {
            Assert.Equal("http://127.0.0.1:18093", ServiceResource.BaseURL);
        }
    }
}
