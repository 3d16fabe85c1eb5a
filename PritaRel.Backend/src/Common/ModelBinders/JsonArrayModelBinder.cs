/*
 * Binds a request value holding JSON into a T[], accepting either a JSON array or a single JSON
 * value that is wrapped into a one-element array. Missing, empty, "undefined" or "null" values
 * bind to an empty array instead of failing.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Newtonsoft.Json;

namespace PritaRel.Backend.Common.ModelBinders
{
    public class JsonArrayModelBinder<T> : IModelBinder
    {
        [UsedImplicitly]
        public JsonArrayModelBinder()
        {
        }

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            string key = bindingContext.ModelName;
            // ToString on a missing value yields an empty string, which lands in the empty-array
            // branch below.
            string serializedArrayOrSingleObject = bindingContext.ValueProvider.GetValue(key).ToString();

            if (!string.IsNullOrEmpty(serializedArrayOrSingleObject) &&
                serializedArrayOrSingleObject != "undefined" &&
                serializedArrayOrSingleObject != "null")
            {
                if (!IsJsonArray(serializedArrayOrSingleObject))
                {
                    // A non-array value is wrapped before parsing, e.g. {"id":1} becomes
                    // [{"id":1}] and 5 becomes [5].
                    serializedArrayOrSingleObject = $"[{serializedArrayOrSingleObject}]";
                }

                // Malformed JSON makes JsonConvert throw here rather than mark binding as failed.
                T[] array = JsonConvert.DeserializeObject<T[]>(serializedArrayOrSingleObject);
                bindingContext.Result = ModelBindingResult.Success(array);
            }
            else
            {
                bindingContext.Result = ModelBindingResult.Success(new T[] { });
            }

            // Returns an already completed task; the bound value travels on bindingContext.Result,
            // not in the task.
            return Task.FromResult((object)null);
        }

        private bool IsJsonArray(string value)
        {
            // Matches any value enclosed in square brackets, e.g. [1, 2, 3] or [{"id":1}].
            return Regex.IsMatch(value, @"^\s*\[[\s\S]*\]\s*$");
        }
    }
}
