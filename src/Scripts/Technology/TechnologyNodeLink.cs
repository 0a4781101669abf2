/*
 * Draws a line from a parent node to a child node each frame, coloured by whether the child
 * technology is researched.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Technology
{
    [RequireComponent(typeof(LineRenderer))]
    public class TechnologyNodeLink : MonoBehaviour
    {
        internal TechnologyNode StartNode;
        internal TechnologyNode EndNode;
        private LineRenderer _lineRenderer;
        public Color ResearchedColor;
        public Color NotResearchedColor;

        public void Start()
        {
            _lineRenderer = gameObject.GetComponent<LineRenderer>();
        }

        public void Update()
        {
            if (TechnologyManager.HasBeenResearched(EndNode.Technology.TechnologyType))
            {
                _lineRenderer.material.color = ResearchedColor;
            }
            else
            {
                _lineRenderer.material.color = NotResearchedColor;
            }
            // Endpoints are refreshed every frame because both nodes keep moving under the layout
            // simulation and drags.
            _lineRenderer.SetPosition(0, StartNode.transform.position);
            _lineRenderer.SetPosition(1, EndNode.transform.position);
        }
    }
}
