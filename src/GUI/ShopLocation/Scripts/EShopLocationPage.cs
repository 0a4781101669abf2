/*
 * Shop location pages; None is last, so Main is the default value.
 */
namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
    public enum EShopLocationPage
    {
        Main,
        None
    }
}
