/*
 * Serializable user record implementing IUsuario, holding identity, photo bytes, company data and
 * permission entries; the company list and login error are left out of JSON.
 */
using TorsaFen.Meta.Modelo.Perfil;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo.Login
{
    [Serializable]
    public class Usuario : IUsuario
    {
        #region Propriedades

        public long Id { get; set; }
        public string Login { get; set; }        
        public byte[] Foto { get; set; }
        public int Rotacao { get; set; }
        public Empresa Empresa { get; set; }
        public string VersaoGlobal { get; set; }
        public string DataUltimoLogin { get; set; }

        public IList<PerfilAcaoTalleVex> Perfil { get; set; }
        /// <summary>
        /// JsonIgnore keeps this list out of Newtonsoft serialization and deserialization, so code
        /// reading a deserialized user must fill it itself.
        /// </summary>
        [JsonIgnore]
        public IList<IEmpresa> Empresas { get; set; }

        /// <summary>
        /// Also excluded from JSON, so a login failure stays on this object in memory and is never
        /// written out.
        /// </summary>
        [JsonIgnore]
        public Exception ErroLogin { get; set; }

        #endregion
    }
}
