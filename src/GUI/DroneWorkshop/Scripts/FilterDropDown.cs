/*
 * Drives a popup list of drone part types used as a filter, recording the chosen type in
 * SelectedDronePartType. Awake fills the list, labelling each value by its Description attribute
 * or its name, preselects None and subscribes to changes; OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
    public class FilterDropDown : MonoBehaviour
    {
        private UIPopupList _dropDownList;
        internal EDronePartType SelectedDronePartType;

        public void Awake()
        {
            _dropDownList = GetComponent<UIPopupList>();
            OnLoadFilters();
            EventDelegate.Add(_dropDownList.onChange, FiltersChanged);
        }

        public void OnDestroy()
        {
            EventDelegate.Remove(_dropDownList.onChange, FiltersChanged);
        }

        private void OnLoadFilters()
        {
            _dropDownList.Clear();
            var values = Enum.GetValues(typeof (EDronePartType));
            foreach (EDronePartType t in values)
            {
                // RangedWeapon is never offered as a filter choice.
                if (t == EDronePartType.RangedWeapon)
                {
                    continue;
                }

                _dropDownList.AddItem(GetEnumDescription(t), t);
            }

            // The list's value is its display text, so None is selected through its description;
            // each item's data carries the enum value itself.
            _dropDownList.value = GetEnumDescription(EDronePartType.None);
        }

        public void FiltersChanged()
        {
            // data holds the enum value that AddItem stored with the selected entry.
            SelectedDronePartType = (EDronePartType) _dropDownList.data;
        }

        public static string GetEnumDescription(Enum value)
        {
            // Reflection finds the enum field by name. Its first DescriptionAttribute text is
            // returned, or the plain name when the field has none.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            return value.ToString();
        }
    }
}
