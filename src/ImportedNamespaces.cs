// Namespaces that files import without using any type of theirs.
namespace Revolve.Lib.Audio { }
namespace Revolve.DataContainer { }
namespace Revolve.Models.MasterConst { }
namespace Revolve.ApiRequestData { }
namespace Revolve.LogModels { }
namespace Revolve.Views { }
namespace Revolve.WindowAction { }
namespace Revolve.Db { }
namespace Revolve.UIController { }
namespace Revolve.Utility.Manager { }
namespace Revolve.Utility.TransitionSystem { }
namespace Revolve.Utility.Touch { }
namespace Revolve.Utility.DataType { }
namespace Revolve.Scripts.GUI.Menu.Deck { }
namespace Utility { }
