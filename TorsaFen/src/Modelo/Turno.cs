using System;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// A shift with a string id and start and end dates, implementing ITurno.
    /// </summary>
    public class Turno : ITurno
    {
        public string IdTurno { set; get; }

        public DateTime DataInicio { set; get; }

        public DateTime DataFinal { set; get; }
    }
}
