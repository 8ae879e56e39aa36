namespace TorsaFen.Meta.Modelo.Relatorios.Turno
{
    /// <summary>
    /// The type name differs from the file name, so search by the type name.
    /// </summary>
    public enum ETipoRelatorioGavetaDTO
    {
        Movimentacao = 0,

        Finalizadora = 1,

        Sangrado = 2,

        TurnoAberto = 3
    }
}
