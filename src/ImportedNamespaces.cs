// Namespaces that files import without using any type of theirs.
namespace Revolve.Lib.Audio { }
namespace Revolve.DataContainer { }
namespace Revolve.Models.MasterConst { }
