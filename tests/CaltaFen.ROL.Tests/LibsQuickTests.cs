using System;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.UserService;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Authority (part 019): a user's data check, and an update that keeps the stored password
    /// while the submitted user carries none.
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

        [Fact]
        public void UpdatedUserTakesKeyAndPasswordOfTheStoredOne()
        {
            RolUser stored = new RolUser(5, "zhang", "张三") { Password = "secret" };
            IUser shown = new RolUser(5, "zhang", "张三") { Password = "secret" };
            shown.hideSecretProperties();
            Assert.Null(shown.Password);

            IUser submitted = new RolUser(0, "zhang", "张三新");
            submitted.assignCrucialProperties(stored);
            Assert.Equal(5, submitted.Key);
            Assert.Equal("secret", submitted.Password);
            Assert.Equal("张三新", submitted.Title);
            Assert.Equal(5, submitted.ResKey);
        }
    }
}
