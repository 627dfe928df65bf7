/*
 * A CSLA business rule that checks an email property and, when a second boolean input property is
 * false, also rejects addresses containing a fixed domain. Execute reads both values from the rule
 * context, stops at the first error and attaches every error to the primary property. Format
 * checking goes through a wrapper that logs and swallows regex exceptions, so a match that throws
 * counts as an invalid address.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;

using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Notifier.Mobile.Business.Resources;

namespace TELTATRA.Notifier.Mobile.Business.BusinessRules
{
    internal class ValidEmailWhenDemoSystem : CommonBusinessRule
    {
        #region Fields

        private const string EmailRegexPattern =
                                               @"^(?("")("".+?(?<!\\)""@)|(([A-Z0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[A-Z0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([A-Z0-9a-z][-\w]*[A-Z0-9a-z]*\.)+[A-Za-z0-9][\-A-Z-a-z0-9]{0,22}[A-Za-z0-9]))$";

        #endregion

        public ValidEmailWhenDemoSystem(IPropertyInfo primaryProperty, IPropertyInfo demoSystem)
            : base(primaryProperty)
        {
            // Both properties must be listed as inputs so the rule context supplies their values;
            // without demoSystem here, the lookup on the flag would find no entry.
            InputProperties = new System.Collections.Generic.List<IPropertyInfo> { primaryProperty, demoSystem };
            DemoSystem = demoSystem;
        }

        public IPropertyInfo DemoSystem { get; set; }

        protected override void Execute(IRuleContext context)
        {
            var email = (string)context.InputPropertyValues[PrimaryProperty];
            // The cast assumes the flag property holds a non-null bool.
            var demoSystem = (bool)context.InputPropertyValues[DemoSystem];

            // Null, empty or whitespace-only input gets the same message as a malformed address.
            if (string.IsNullOrWhiteSpace(email))
            {
                context.AddErrorResult(PrimaryProperty, MobileStringResources.Error_InvalidEmailAddress);
                return;
            }

            if (!IsValidEmail(email))
            {
                context.AddErrorResult(PrimaryProperty, MobileStringResources.Error_InvalidEmailAddress);
                return;
            }

            // Reached only for a well-formed address; lowercasing makes the substring test
            // case-insensitive, so a mixed-case domain is still caught.
            if (!demoSystem && email.ToLower(CultureInfo.CurrentCulture).Contains("@teltatra.io"))
            {
                context.AddErrorResult(PrimaryProperty, MobileStringResources.Error_DemoEmail);
            }
        }

        private bool IsValidEmail(string email)
        {
            return SafeRegexIsMatch(email, EmailRegexPattern);
        }

        private bool SafeRegexIsMatch(string input, string pattern)
        {
            try
            {
                return Regex.IsMatch(input, pattern);
            }
            catch (Exception exception)
            {
                // Any regex failure is logged and reported as a non-match, so Execute raises the
                // invalid-address error instead of throwing.
                Logger.LogException(exception);
                return false;
            }
        }
    }
}
