/*
 * A serializable pair of an action value and a boolean flag, each written under a fixed
 * data-member name.
 */
using System;
using System.Runtime.Serialization;
using TorsaFen.Meta.Modelo.Enumeradores;

namespace TorsaFen.Meta.Modelo.Perfil
{
    [Serializable]
    public class PerfilAcaoTalleVex
    {
        [DataMember(Name = "Acao")]
        public EAcaoTalleVex Acao { get; set; }

        [DataMember(Name = "Senha")]
        public bool Senha { get; set; }
    }
}
