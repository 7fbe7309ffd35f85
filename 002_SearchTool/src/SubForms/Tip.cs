/*
 * Declares a callback type that is handed a TipFrm.
 */
namespace SearchTool.SubForms
{
    public delegate void TipEvent(TipFrm tipFrm);
}
