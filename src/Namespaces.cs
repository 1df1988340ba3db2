// Namespaces the files import that hold nothing the game uses.
namespace LineConnectHexa { }
namespace DR { }
namespace Gamelogic { }
namespace Gamelogic.Extensions { }
namespace PriveLio.Pool { }
namespace PriveLio.ScreenEffects { }
namespace PriveLio.Promotion { }
