// Namespaces that src/ files name in their `using` lines but that hold none of the project's
// types yet (their files use only global names). Declaring them lets those lines resolve; a
// namespace may be declared again wherever a type of it is written.

namespace DDPartyEnum { }
namespace DDGAMEMODEInterface { }
namespace DDValueLib { }
namespace DDLMInterfaces { }
namespace NUBERGROUP { }
namespace Map { }
namespace High { }
namespace kino { }
namespace NewUI { }
namespace ThinNet { }
namespace EasyUIEffect { }
namespace PromoBan { }
namespace DeviceAdapter { }
namespace UI.CS.Controller.Common { }
