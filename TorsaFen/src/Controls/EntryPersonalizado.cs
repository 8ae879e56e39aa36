namespace TorsaFen.Meta.Controls
{
    /// <summary>
    /// Campo de texto das telas de configuração e de envio por e-mail.
    /// </summary>
    public class EntryPersonalizado : CustomEntry
    {
    }
}
