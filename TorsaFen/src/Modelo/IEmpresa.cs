/*
 * Declares company data: a description, a CNPJ, an id and the linked IUsuario, all settable.
 */
namespace TorsaFen.Meta.Modelo
{
    public interface IEmpresa
    {
        string DescricaoEmpresa { get; set; }
        string CNPJEmpresa { get; set; }
        long IdEmpresa { get; set; }
        IUsuario Usuario { get; set; }
    }
}
