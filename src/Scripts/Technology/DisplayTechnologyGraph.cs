/*
 * Lays out the unlocked part of the technology graph with a force-directed simulation that runs as
 * a never-ending coroutine, one step per frame. Each pass picks the vertices whose parent
 * technologies are researched and whose item requirements are met. It spawns a TechnologyNode for
 * any of those not yet shown. It then moves them using positions and velocities kept in two
 * dictionaries keyed by vertex. Nodes push each other apart, are pulled along their graph edges
 * and toward the origin, and the result is written to the node transforms. A node being dragged
 * instead feeds its transform back into the simulation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NGenerics.DataStructures.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Nimbatus.Scripts.Technology
{
    public class DisplayTechnologyGraph : MonoBehaviour
    {
        /// <summary>
        /// Static so TechnologyNode can find its parents' nodes; Start replaces it with an empty
        /// map each time this component starts.
        /// </summary>
        public static Dictionary<Technology, TechnologyNode> TechnologyNodeDictionary;
        public TechnologyNode TechnologyNodePrefab;
        /// <summary>
        /// Simulation state per shown vertex. Entries are added once and never removed here, so a
        /// vertex that stops qualifying keeps its last values.
        /// </summary>
        private readonly Dictionary<Vertex<Technology>, Vector2> _velocity = new Dictionary<Vertex<Technology>, Vector2>();
        private readonly Dictionary<Vertex<Technology>, Vector2> _position = new Dictionary<Vertex<Technology>, Vector2>();

        public void Start()
        {
            TechnologyNodeDictionary = new Dictionary<Technology, TechnologyNode>();
            StartCoroutine(UpdateGraph());
        }

        public void OnClick()
        {
            TechnologyManager.SelectedTechnology = null;
        }

        /// <summary>
        /// Each pass yields one frame, and the loop never exits.
        /// </summary>
        public System.Collections.IEnumerator UpdateGraph()
        {
            while (true)
            {
                var availableVertices = TechnologyManager.TechnologyGraph.Vertices.Where(v => (TechnologyManager.HasBeenResearched(v.Data.ParentTechnologyTypes) && !v.Data.HasOpenRequirements())).ToList();

                foreach (var vert in availableVertices)
                {
                    if (!_velocity.ContainsKey(vert))
                    {
                        _velocity.Add(vert, Vector2.zero);
                    }

                    Vector3 bestGuess;
                    if (TechnologyNodeDictionary.ContainsKey(vert.Data))
                    {
                        bestGuess = TechnologyNodeDictionary[vert.Data].transform.position;
                    }
                    else
                    {
                        // New nodes start at a random point at distance 1 from the origin. Its z
                        // is dropped when the position is stored and flattened to 0 on the first
                        // step.
                        bestGuess = Random.onUnitSphere * 1.0f;
                        var node = Instantiate(TechnologyNodePrefab, bestGuess, Quaternion.identity);
                        node.Technology = vert.Data;
                        TechnologyNodeDictionary.Add(vert.Data, node);
                    }

                    if (!_position.ContainsKey(vert))
                    {
                        _position.Add(vert, new Vector2(bestGuess.x, bestGuess.y));
                    }
                }

                // Runs exactly one simulation step per frame.
                for (int i = 0; i < 1; i++)
                {
                    foreach (var thisVert in availableVertices)
                    {
                        Vector2 netForce = Vector2.zero;

                        foreach (var otherVert in availableVertices)
                        {
                            if (otherVert == thisVert)
                                continue;

                            Vector2 direction = _position[thisVert] - _position[otherVert];
                            // Repulsion falls off with the square of distance. At distance 1 with
                            // smoothDeltaTime 0.02 it is 5000*0.02/(1.1^2*0.5) ≈ 165, and the 0.1
                            // keeps the denominator above zero.
                            netForce += direction.normalized * 5000 * Time.smoothDeltaTime / (Mathf.Pow(direction.magnitude + 0.1f, 2) * 0.5f);
                        }

                        // Only edges whose target is available pull, and _position is only filled
                        // for available vertices, so this filter has to stay in step with the one
                        // above.
                        foreach (var neighbor in thisVert.EmanatingEdges
                            .Where(e => TechnologyManager.HasBeenResearched(e.ToVertex.Data.ParentTechnologyTypes) && !e.ToVertex.Data.HasOpenRequirements()))
                        {
                            Vector2 direction = _position[neighbor.ToVertex] - _position[thisVert];
                            var displacement = 1 - direction.magnitude;
                            // A spring with rest length 1. At distance 3, displacement -2 gives
                            // 2000*-2*-0.5*0.02 = 40 toward the linked vertex; closer than 1 the
                            // sign flips and pushes away.
                            netForce += direction.normalized * (2000 * displacement * -0.5f * Time.smoothDeltaTime);
                        }

                        //Centralizer
                        netForce += -_position[thisVert].normalized * 3000 * Time.smoothDeltaTime;

                        // Velocity loses 10% per step so the layout settles; 0.015 acts as a fixed
                        // time step for both velocity and position.
                        _velocity[thisVert] = (_velocity[thisVert] + netForce * 0.015f) * 0.9f;

                        if (!TechnologyNodeDictionary[thisVert.Data].IsPressed)
                        {
                            _position[thisVert] += _velocity[thisVert] * 0.015f;
                        }
                        else
                        {
                            // While dragged, the node's transform (moved by TechnologyNode.Update)
                            // drives the simulation instead of the reverse, so the other nodes
                            // react to the drag.
                            _position[thisVert] = TechnologyNodeDictionary[thisVert.Data].transform.position;
                        }

                        // Lerp with t = 1 returns its target, so the transform is set straight to
                        // the simulated position with z = 0.
                        TechnologyNodeDictionary[thisVert.Data].transform.position = Vector3.Lerp(TechnologyNodeDictionary[thisVert.Data].transform.position, new Vector3(_position[thisVert].x, _position[thisVert].y, 0), 1f);
                    }
                }

                yield return true;
            }
        }
    }
}
