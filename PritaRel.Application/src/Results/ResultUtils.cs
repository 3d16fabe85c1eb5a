/*
 * Extension helpers that turn a result's stored text into milliseconds and apply a handicap to get
 * a net result. GetResultMilliseconds converts through ResultConverter, and
 * GetNetResultMilliseconds subtracts the parsed handicap from a value produced that way.
 */
using PritaRel.Domain.Utils;
using System;
using System.Linq.Expressions;
using static PritaRel.Domain.Entities.User.Result;

namespace PritaRel.Application.Results
{
    internal static class ResultUtils
    {
        public static decimal? GetResultMilliseconds(
            this string bestResult,
            Domain.Entities.User.ResultType resultType,
            Domain.Entities.User.DisciplineClass disciplineClass,
            bool withCamera)
        {
            // Only Ok results have a value; status results such as DidNotStart give null here.
            if (resultType != Domain.Entities.User.ResultType.Ok)
            {
                return null;
            }

            // Passes the discipline class and the camera flag on to ResultConverter.ConvertTo.
            return ResultConverter.ConvertTo(bestResult, disciplineClass, withCamera);
        }

        public static decimal? GetNetResultMilliseconds(
            this decimal? bestResult,
            string handicap,
            Domain.Entities.User.ResultType resultType)
        {
            // Results that are not Ok, have no value, or carry no handicap come back unchanged.
            if ((resultType != Domain.Entities.User.ResultType.Ok) || !bestResult.HasValue || string.IsNullOrWhiteSpace(handicap))
            {
                return bestResult;
            }

            decimal handicapMs = GetHandicapMilliseconds(handicap);

            decimal? netResult = (bestResult - handicapMs);

            // Math.Abs keeps the net result positive even when the handicap exceeds the result:
            // 12000 minus a 13000 handicap gives 1000, not -1000.
            return Math.Abs(netResult.Value);
        }

        private static decimal GetHandicapMilliseconds(string handicap)
        {
            // The handicap string is parsed with a "##.#" time format before it is subtracted.
            return ResultConverter.ConvertToMilliseconds(handicap, ResultConverter.GetTimeFormatInfo("##.#"));
        }

        public static bool HasHandicapAdjustment(this Domain.Entities.User.Result result)
        {
            return result.HasHandicapAdjustment;
        }
    }
}
