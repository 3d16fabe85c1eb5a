/*
 * Exposes a key/value stash under api/common/stash, with the key taken from the route. POST stores
 * or replaces a value, GET returns it wrapped in a StashValue, and DELETE removes it. All storage
 * and lookup is delegated to the stash service.
 */
using PritaRel.Application.Services.StashService;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    /// <summary>
    /// Wraps the value so that request and response bodies carry it as an object property rather
    /// than as a bare string.
    /// </summary>
    public class StashValue
    {
        public string Value { get; set; }
    }


    [Route("api/common/stash")]
    public class CommonStashController : ControllerBase
    {
        private readonly IStashService _stashService;

        public CommonStashController(IStashService stashService)
        {
            _stashService = stashService;
        }


        [HttpPost("{key}")]
        public async Task<IActionResult> CreateOrUpdateAsync([FromRoute]string key, [FromBody]StashValue input)
        {
            await _stashService.CreateOrUpdateValueAsync(key, input.Value);
            return Ok();
        }

        [HttpGet("{key}")]
        [ProducesResponseType(typeof(StashValue), 200)]
        public async Task<IActionResult> GetValueAsync([FromRoute]string key)
        {
            var value = await _stashService.GetValueAsync(key);
            return Json(new StashValue
            {
                Value = value,
            });
        }

        [HttpDelete("{key}")]
        public async Task<IActionResult> DeleteValueAsync([FromRoute]string key)
        {
            await _stashService.RemoveValueAsync(key);
            return Ok();
        }
    }
}
