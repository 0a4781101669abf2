using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    /// <summary>
    /// Lists the unlocked drone parts of the type chosen in the filter, again whenever the filter
    /// changes.
    /// </summary>
    public class LoadDroneParts : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject ItemPrefab;
        public UIScrollView Panel;
        public FilterDropDown Filter;

        private EDronePartType? _listedType;

        public void Update()
        {
            var type = Filter.SelectedDronePartType;
            if (_listedType != type)
            {
                _listedType = type;
                FillupItems<DronePart>.FillUp(Panel, Grid, ItemPrefab, true, true,
                    part => type == EDronePartType.None || part.DronePartType == type);
            }
        }
    }
}
