// Stand-in for the GameToolkit localization plug-in's LocalizedAssetBase: a named localized asset.
namespace GameToolkit.Localization
{
    public class LocalizedAssetBase : UnityEngine.Object
    {
        public LocalizedAssetBase()
        {
        }

        public LocalizedAssetBase(string name)
        {
            this.name = name;
        }
    }
}
