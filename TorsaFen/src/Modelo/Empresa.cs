/*
 * Company record with an id, CNPJ, description and its user, marked serializable. It also exposes
 * the CNPJ masked by GeraMascaraCpfOuCnpj.
 */
using TorsaFen.Meta.Utilitarios.Extensions;
using System;

namespace TorsaFen.Meta.Modelo
{
    [Serializable]
    public class Empresa : IEmpresa 
    {
        public Empresa()
        {
        }

        /// <summary>
        /// Copies the four properties. Usuario ends up as the same reference, not a new object, and
        /// a null argument throws.
        /// </summary>
        public Empresa(Empresa empresa)
        {
            Usuario = empresa.Usuario;
            IdEmpresa = empresa.IdEmpresa;
            CNPJEmpresa = empresa.CNPJEmpresa;
            DescricaoEmpresa = empresa.DescricaoEmpresa;
        }

        public long IdEmpresa { get; set; }
        public string CNPJEmpresa { get; set; }
        public string DescricaoEmpresa { get; set; }
        public IUsuario Usuario { get; set; }
        public string CNPJEmpresaProxy => CNPJEmpresa.GeraMascaraCpfOuCnpj();
    }
}
