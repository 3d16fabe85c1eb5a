/*
 * Query filter for discipline lists. Each array property is bound by the custom JSON-array binder,
 * and Text is a plain string. StartTimeMin and StartTimeMax are optional bounds that stay null
 * when absent, and the four flags default to false when not supplied.
 */
using PritaRel.Domain.Entities.User;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    public class DisciplinesFilter
    {
        [ModelBinder(BinderType = typeof(PritaRel.Backend.Common.ModelBinders.JsonArrayModelBinder<int>))]
        public int[] Days { get; set; }
        public string Text { get; set; }
        [ModelBinder(BinderType = typeof(PritaRel.Backend.Common.ModelBinders.JsonArrayModelBinder<DisciplineType>))]
        public DisciplineType[] DisciplineTypes { get; set; }
        [ModelBinder(BinderType = typeof(PritaRel.Backend.Common.ModelBinders.JsonArrayModelBinder<int>))]
        public int[] DisciplineClassIds { get; set; }
        [ModelBinder(BinderType = typeof(PritaRel.Backend.Common.ModelBinders.JsonArrayModelBinder<int>))]
        public int[] CategoryClassIds { get; set; }
        public System.DateTime? StartTimeMin { get; set; }
        public System.DateTime? StartTimeMax { get; set; }
        public bool UnprintedRegistrations { get; set; }
        public bool UnprintedResults { get; set; }
        public bool UnofficialRegistrations { get; set; }
        public bool UnofficialResults { get; set; }
    }
}
