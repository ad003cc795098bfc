using System;
using Xunit;
using static SelvaVik.Tests.Jobs.Onboarding.Steps;

namespace SelvaVik.Tests.Jobs.Onboarding
{
    [Collection("Resolver")]
    public class PhoneNumberTests
    {
        [Fact]
        public void TheCodeSentBySmsConfirmsThePhoneNumberButGrantsNoPremium()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn("lapsed@mail.example", "lapsedpassword");
                app.WaitFor("button1");
                Assert.Equal(Message("PremiumEnded"), app.Text("message"));
                app.Device.Tap("button1");

                app.Device.Type("phone_number_edit_text_id", "21234567");
                app.Device.Tap("send_phone_number_button_id");
                app.Device.Tap("button2");
                app.Device.Type("sms_number_edit_text_id", "000000");
                app.Device.Tap("send_sms_number_button_id");
                Assert.Equal(Message("CouldNotSendCodeNumber"), app.Text("message"));
                app.Device.Tap("button1");
                app.Device.Type("sms_number_edit_text_id", app.Backend.CodeFor("21621234567"));
                app.Device.Tap("send_sms_number_button_id");

                Assert.Equal(Message("SentCodeNumber"), app.Text("message"));
                app.WaitFor("bottom_navigation");
                Assert.Null(app.Device.Find("sms_number_edit_text_id"));
                var account = app.Account(app.PasswordToken("lapsed@mail.example", "lapsedpassword"));
                Assert.True((bool)account["PhoneNumberConfirmed"]);
                Assert.Equal("21621234567", (string)account["PhoneNumber"]);
                Assert.True((DateTime)account["Packages"][0]["EndDate"] < DateTime.UtcNow);
            }
        }
    }
}
