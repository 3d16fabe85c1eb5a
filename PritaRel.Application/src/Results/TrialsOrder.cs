/*
 * Mutable holder for one result's raw trial strings, their parsed values and the rank that
 * DetermineOrder assigns.
 */
namespace PritaRel.Application.Results
{
    internal class TrialsOrder
    {
        public int ResultId { get; set; }

        public int Order { get; set; }

        public string[] TrialValues { get; set; }

        /// <summary>
        /// Null until DetermineOrder fills it.
        /// </summary>
        public decimal[] TrialConvertedValues { get; set; }

        public TrialsOrder(int resultId, string[] trialValues)
        {
            ResultId = resultId;
            TrialValues = trialValues;
        }
    }
}
