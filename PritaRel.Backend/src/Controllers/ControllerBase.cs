/*
 * Common base for the API controllers that documents ApiError as the 400 response.
 */
using PritaRel.Backend.Common.Model;
using global::Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [ProducesResponseType(typeof(ApiError), 400)]
    public class ControllerBase : Controller
    {
    }
}
