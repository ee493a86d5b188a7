// Namespaces that files import without using any type of theirs.
namespace Revolve.Lib.Audio { }
namespace Revolve.DataContainer { }
namespace Revolve.Models.MasterConst { }
namespace Revolve.ApiRequestData { }
namespace Revolve.LogModels { }
namespace Revolve.Web { }
namespace Revolve.EventSystems { }
namespace Revolve.List { }
namespace Revolve.Scene { }
namespace Revolve.Network.WebAPI { }
namespace Revolve.Network.Photon.Result.MatchingFlow { }
namespace Revolve.Network.Photon.ResultCode.MatchingFlow { }
namespace Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters { }
namespace CRI.HypeRTC.Clover.Deprecated { }
namespace Revolve.UIController { }
