using System;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UserService;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Authority (part 019): a user's data check.
    /// </summary>
    public class LibsQuickTests
    {
        [Fact]
        public void UserCheckRejectsAMobilePhoneOfWrongLengthOrWithLetters()
        {
            IUser user = new RolUser(5, "zhang", "张三");
            user.MobilePhone = "1381234567";
            Assert.Throws<Exception>(() => user.check());

            user.MobilePhone = "1381234567a";
            Assert.Throws<Exception>(() => user.check());

            user.MobilePhone = "13812345678";
            user.check();
        }
    }
}
