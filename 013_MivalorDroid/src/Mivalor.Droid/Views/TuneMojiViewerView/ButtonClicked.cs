/*
 * Names which of the six buttons was clicked.
 */
namespace Mivalor.Droid.Views.TuneMojiViewerView
{
    public enum ButtonClicked
    {
        KikButton,
        LineButton,
        FacebookButton,
        MessageButton,
        WhatsappButton,
        LinkButton
    }
}
