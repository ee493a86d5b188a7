// Namespaces that files import without using any type of theirs.
namespace Revolve.Lib.Audio { }
namespace Revolve.DataContainer { }
namespace Revolve.Models.MasterConst { }
namespace Revolve.ApiRequestData { }
namespace Revolve.LogModels { }
namespace Revolve.Web { }
namespace Revolve.UIController { }
namespace Revolve.Network.WebAPI { }
namespace Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters { }
