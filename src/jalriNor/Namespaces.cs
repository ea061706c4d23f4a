// Namespaces the scripts import but use nothing from.
namespace jalriNor.Cs.Events {}
namespace jalriNor.Cs.States {}
namespace jalriNor.Cs.Utils {}
namespace jalriNor.Unity.NGUI {}
namespace jalriNor.Unity.Assets {}
