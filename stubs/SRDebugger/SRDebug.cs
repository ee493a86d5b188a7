// Stand-in for SRDebugger (the in-game debug panel asset): the panel service the game hides, and the
// change delegate of its SROptions. No panel is drawn; the service only records whether it is shown.
public delegate void SROptionsPropertyChanged(object sender, string propertyName);

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        bool IsDebugPanelVisible { get; }
        void ShowDebugPanel();
        void HideDebugPanel();
    }
}

public static class SRDebug
{
    class Service : SRDebugger.Services.IDebugService
    {
        public bool IsDebugPanelVisible { get; private set; }
        public void ShowDebugPanel() { IsDebugPanelVisible = true; }
        public void HideDebugPanel() { IsDebugPanelVisible = false; }
    }

    static readonly Service service = new Service();

    public static SRDebugger.Services.IDebugService Instance { get { return service; } }
}
