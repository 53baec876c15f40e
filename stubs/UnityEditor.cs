// Stand-in for the UnityEditor namespace, which CustomAssetUtil names; nothing in it is called.
namespace UnityEditor
{
    public static class EditorStandIn
    {
    }
}
