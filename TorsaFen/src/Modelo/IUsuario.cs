/*
 * Declares user data: identity, photo bytes with a Rotacao int, a concrete Empresa alongside a
 * list of IEmpresa, the profile actions, and an Exception for login errors.
 */
using TorsaFen.Meta.Modelo.Perfil;
using System;
using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo
{
    public interface IUsuario
    {
        long Id { get; set; }
        string Login { get; set; }
        byte[] Foto { get; set; }
        int Rotacao { get; set; }
        Empresa Empresa { get; set; }
        string VersaoGlobal { get; set; }
        string DataUltimoLogin { get; set; }
        IList<PerfilAcaoTalleVex> Perfil { get; set; }
        IList<IEmpresa> Empresas { get; set; }
        Exception ErroLogin { get; set; }
    }
}
