/*
 * Builds the body that starts a login from the identifier and the list of account data fields
 * wanted. It adds device information, always asks for an SMS, and sets an application id prefixed
 * with the runtime platform name.
 */
using Norvezo.Rest.GaldaLor.Request;
using Norvezo.Util;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public static class LoginRequestMapper
    {
        public static LoginRequest ToRepositoryEntity(string identifier, IList<string> requiredAccountData)
        {
            return new LoginRequest
            {
                Identifier = identifier,
                RequiredAccountData = requiredAccountData,
                Device = DeviceInformationUtil.Get(),
                SendSms = true,
                ApplicationId = Device.RuntimePlatform + "_YOUR_APPLICATION_ID"
            };
        }
    }
}
