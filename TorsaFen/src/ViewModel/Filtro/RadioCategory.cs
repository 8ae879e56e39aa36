/*
 * Four radio-button choices, A to D, valued 0 to 3.
 */
namespace TorsaFen.Meta.ViewModel.Filtro
{
   public enum RadioCategory
    {
        CategoryA = 0,

        CategoryB = 1,

        CategoryC = 2,

        CategoryD = 3
    }
}
