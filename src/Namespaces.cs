// Namespaces that some scripts import but that hold nothing the scripts use.
namespace AntidoteDamageClassLibrary
{
}

namespace GameResources
{
}

namespace GamelogicExtra
{
}

namespace Stores
{
}

namespace Assets.Scripts.Meshes
{
}
