/*
 * Registers static functions with Telerik Reporting's expression engine through FunctionAttribute,
 * grouped under the Race, Common, Settings, PoleVault and Utils namespaces. Functions that need
 * server data create a new RestInternal and make a fresh HTTP request on each call. Each race
 * function fetches the whole active race and returns one field, so an expression that uses both
 * Title and Venue makes two requests. The remaining functions format days, convert numbers or
 * build the logo URL locally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;
using Newtonsoft.Json;
using RestSharp;
using Telerik.Reporting.Expressions;

namespace PritaRel.Infrastructure.Reporting.Designer
{
    public static class Extension
    {
        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static string Title()
        {
            var service = new RestInternal();
            return service.GetActiveRace().Title;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static string Venue()
        {
            var service = new RestInternal();
            return service.GetActiveRace().Venue;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static DateTime OpenDate()
        {
            var service = new RestInternal();
            return service.GetActiveRace().OpenDate;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static DateTime? CloseDate()
        {
            var service = new RestInternal();
            return service.GetActiveRace().CloseDate;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static int Season()
        {
            var service = new RestInternal();
            return service.GetActiveRace().Season;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static string Organiser()
        {
            var service = new RestInternal();
            return service.GetActiveRace().Organiser;
        }

        [FunctionAttribute(Category = "AK", Namespace = "Race", IsVisible = true)]
        public static RaceType RaceType()
        {
            var service = new RestInternal();
            return service.GetActiveRaceType();
        }

        /// <summary>
        /// Gives "LastName FirstName", with a single space between, when license data comes back.
        /// It gives "UNREGISTERED" when the call returns null.
        /// </summary>
        [FunctionAttribute(Category = "AK", Namespace = "Common", IsVisible = true)]
        public static string LicenseName()
        {
            var service = new RestInternal();
            var license = service.GetLicenseData();
            return license != null
                   ? license.LastName + " " + license.FirstName
                   : "UNREGISTERED";
        }

        [FunctionAttribute(Category = "AK", Namespace = "Common", IsVisible = true)]
        public static string LicenseEmail()
        {
            // This function makes its own license request, separate from LicenseName, and falls
            // back to the same "UNREGISTERED" text.
            var service = new RestInternal();
            var license = service.GetLicenseData();
            return license != null
                   ? license.Email
                   : "UNREGISTERED";
        }

        [Obsolete("Use DayOfWeek() instead")]
        [FunctionAttribute(Category = "AK", Namespace = "Common", IsVisible = true)]
        public static string LocalizeDayOfWeek(
            DayOfWeek dayOfWeek,
            string cultureName)
        {
            // new CultureInfo throws for a name it does not recognise. A name such as "de-DE"
            // gives that culture's day name.
            return new CultureInfo(cultureName).DateTimeFormat.GetDayName(dayOfWeek);
        }

        [FunctionAttribute(Category = "AK", Namespace = "Common", IsVisible = true)]
        public static string DayOfWeek(DayOfWeek dayOfWeek)
        {
            // Uses the culture of the thread rendering the report, so the same DayOfWeek value can
            // give different text in different renders.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek);
        }

        [FunctionAttribute(Category = "AK", Namespace = "Settings", IsVisible = true)]
        public static string CameraType()
        {
            var service = new RestInternal();
            return service.GetCameraType();
        }

        [FunctionAttribute(Category = "AK", Namespace = "Settings", IsVisible = true)]
        public static bool HasCamera()
        {
            var service = new RestInternal();
            return service.HasCamera();
        }

        [FunctionAttribute(Category = "AK", Namespace = "PoleVault", IsVisible = true)]
        public static IEnumerable<decimal> GetPoleVaultHeights(int disciplineId)
        {
            var service = new RestInternal();
            // The raw response body is parsed as a JSON decimal array. ToArray then materialises
            // it, so the report gets a fixed array.
            return JsonConvert.DeserializeObject<IEnumerable<decimal>>(service
                .Get("api/reporting/pole-vault-heights", new[]{new Parameter("disciplineId", disciplineId, ParameterType.QueryString) }))
                .ToArray();
        }

        [FunctionAttribute(Category = "AK", Namespace = "Utils", IsVisible = true)]
        public static int AsInt32(long value)
        {
            // Convert.ToInt32 throws OverflowException outside the int range; for example,
            // 3000000000 throws, while 42 gives 42.
            return Convert.ToInt32(value);
        }

        [FunctionAttribute(Category = "AK", Namespace = "Common", IsVisible = true)]
        public static string ReportLogo()
        {
            var culture = CultureInfo.CurrentCulture;
            var baseUrl = RestInternal.GetUrlBase();
            return $"{baseUrl}/Images/ReportingLogo.{culture}.png";
        }
    }
}
