/*
 * A ResultDto extended with an integer GroupOrder, the target of the AutoMapper profile.
 */
using PritaRel.Application.Services.ResultService.Models;

namespace PritaRel.Backend.ViewModels
{
    public class OrderedGroupResultViewModel : ResultDto
    {
        public int GroupOrder { get; set; }
    }
}
