// Namespaces that files of the game import with `using` but that hold nothing the game's code uses.

namespace FriendSystem { }
namespace CardSystem { }
namespace App.Ultimate.GoFish { }
namespace SPartSystem { }
namespace UFXDefine { }
namespace GameFramework { }
namespace NewResource { }
namespace MsgProtoBuf { }
namespace ProcessSpace { }
namespace SN { }
namespace Data { }
namespace ujIO { }
namespace ujAssetBundle { }
namespace ucTable { }
namespace ucNetFramework { }
namespace UjRead { }
namespace Soma { }
namespace SomaGM { }
namespace SSTools { }
namespace RestKit { }
namespace GameUtility { }
namespace GameBGAudioMgrDefine { }
namespace Engine.Utility { }
namespace DataTable { }
namespace DALMEBEX.BASE { }
