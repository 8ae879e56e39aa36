/*
 * Declares a shift with a string IdTurno and a start DateTime and an end DateTime.
 */
using System;

namespace TorsaFen.Meta.Modelo
{
    public interface ITurno
    {
        string IdTurno{get; set;}
        DateTime DataInicio{get; set;}
        DateTime DataFinal{get; set;}
    }
}
