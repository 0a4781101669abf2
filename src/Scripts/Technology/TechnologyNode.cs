/*
 * On-screen node for one technology. It draws the technology's sprite, creates a link to each
 * parent node already shown, follows the mouse while pressed and colours its border by research
 * and selection state. DisplayTechnologyGraph reads IsPressed and this transform so a drag can
 * steer the layout.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Technology
{
    [RequireComponent(typeof(tk2dSprite))]
    public class TechnologyNode : MonoBehaviour
    {
        public TechnologyNodeLink LinkPrefab;
        public tk2dSprite BorderSprite;
        public Color SelectedColor;
        public Color AvailableColor;
        
        internal Technology Technology;
        internal List<TechnologyNodeLink> Links;
        internal bool IsPressed;
        private Vector3 _deltaPos;
        private tk2dSprite _sprite;

        public void Start()
        {
            _sprite = gameObject.GetComponent<tk2dSprite>();
            // Technology must be assigned before Start runs, as DisplayTechnologyGraph does right
            // after instantiating.
            _sprite.SetSprite(Technology.Sprite.Collection, Technology.Sprite.spriteId);
            Links = new List<TechnologyNodeLink>();

            // This looks up the parents in TechnologyNodeDictionary, so parent nodes must be
            // instantiated before this Start runs; a parent that is not shown, its requirements
            // open, gets no link.
            foreach (var parentVertex in TechnologyManager.GetParentTechnologies(Technology).Where(p => DisplayTechnologyGraph.TechnologyNodeDictionary.ContainsKey(p.Data)))
            {
                var link = Instantiate(LinkPrefab);
                link.transform.position = transform.position;
                link.transform.parent = transform;
                link.StartNode = DisplayTechnologyGraph.TechnologyNodeDictionary[parentVertex.Data];
                link.EndNode = this;
                Links.Add(link);
            }
        }

        public void OnTooltip(bool show)
        {
            UITooltip.Show(GetTooltip());

            if (!show)
                UITooltip.Show(null);
        }

        public virtual string GetTooltip()
        {
            return Technology.Name;
        } 

        public void OnPress(bool isPressed)
        {
            IsPressed = isPressed;
            // Keeping the offset between node and cursor makes the node hold its grab point while
            // dragged instead of jumping to the cursor.
            _deltaPos = transform.position - TransformHelper.GetMousePosition();

            // Pressing selects this technology; releasing leaves the selection unchanged.
            TechnologyManager.SelectedTechnology = isPressed ? Technology : TechnologyManager.SelectedTechnology;
        }

        public void Update()
        {
            if (IsPressed)
            {
                transform.position = TransformHelper.GetMousePosition() + _deltaPos;
            }

            if (TechnologyManager.HasBeenResearched(Technology.TechnologyType))
            {
                // Researched nodes get a transparent border and unresearched ones the available
                // colour; selection overrides both.
                BorderSprite.color = new Color(0,0,0,0);
            }
            else
            {
                BorderSprite.color = AvailableColor;
            }

            if (TechnologyManager.SelectedTechnology == Technology)
            {
                BorderSprite.color = SelectedColor;
            }
        }
    }
}
