/*
 * Four report variants numbered 0 to 3. Unlike the other enums here, their members carry no
 * Description labels.
 */
namespace TorsaFen.Meta.Modelo.Relatorios.Turno
{
    public enum ETipoRelatorioGavetaDTO
    {
        Movimentacao = 0,

        Finalizadora = 1,

        Sangrado = 2,

        TurnoAberto = 3
    }
}
