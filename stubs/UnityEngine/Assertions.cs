// Plain stand-in of Unity's UnityEngine.Assertions: the scripts only import the namespace, so it holds an empty Assert.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
