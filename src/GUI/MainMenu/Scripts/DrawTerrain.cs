/*
 * Draws a grid of dots coloured by sampling terrain noise and climate zones. UpdateTerrain samples
 * the data generator at each dot, picks a colour from the climate zone materials or the background
 * colours, and draws the dots with Vectrosity as a child object; it can be called again to redraw.
 * GetDescription lists the active zones.
 */
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain;
using JetBrains.Annotations;
using UnityEngine;
using System;


using System.Linq;

using Random = System.Random;

using Vectrosity;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [RequireComponent(typeof(NimbatusDataGenerator))]
    [RequireComponent(typeof(NimbatusClimateZoneManager))]
    public class DrawTerrain : MonoBehaviour
    {
        public int NumberOfDotsX;
        public int NumberOfDotsY;
        public float Multiplier = 100;
        public float OffsetY = -100;
        public float OffsetX = -100;
        public bool ShowBackground = true;
        public bool InFront;

        private NimbatusDataGenerator _dataGenerator;
        private NimbatusClimateZoneManager _materialGenerator;

        public void Awake()
        {
            this._dataGenerator = GetComponent<NimbatusDataGenerator>();
            this._materialGenerator = GetComponent<NimbatusClimateZoneManager>();
        }

        public void Start()
        {
            UpdateTerrain();
        }

        public void UpdateTerrain()
        {
            // Fetches the components again if Awake has not filled them yet, so UpdateTerrain also
            // works when called before Awake.
            if (this._dataGenerator == null || this._materialGenerator == null)
            {
                this._dataGenerator = GetComponent<NimbatusDataGenerator>();
                this._materialGenerator = GetComponent<NimbatusClimateZoneManager>();
            }

            this._dataGenerator.Initialize();
            this._materialGenerator.Initialize();

            // Removes the dots from an earlier call, found by the name given to the drawn object
            // below, so redraws don't stack up.
            var vectorDots = GameObject.Find("Vector Dots" + gameObject.name);
            if (vectorDots != null)
            {
                DestroyImmediate(vectorDots);
            }

            var points = new Vector3[this.NumberOfDotsX * this.NumberOfDotsY];
            // One generator from the world seed for all background dots, so their colours vary.
            var seed = new Random(WorldController.Seed);
            var colors = new Color[this.NumberOfDotsX*this.NumberOfDotsY];
            for (var i = 0; i < this.NumberOfDotsX; i++)
            {
                for (var j = 0; j < this.NumberOfDotsY; j++)
                {
                    var point = new Vector3(i, j);
                    // The flat index is i * NumberOfDotsY + j; with 3 rows, dot (2, 1) lands at 7.
                    // The colours use the same index.
                    points[i * this.NumberOfDotsY + j] = point;

                    // With Multiplier 100 and both offsets at -100, dot (2, 1) samples the point
                    // (100, 0).
                    var p = point * this.Multiplier;
                    p.y += this.OffsetY;
                    p.x += this.OffsetX;

                    var foregroundData = this._dataGenerator.GenerateForegroundData(p);
                    Color color;
                    // Foreground above 0.5 wins. Below that, background above 0.5 uses the
                    // background material, and anything else gets a random background colour.
                    // Without ShowBackground, those dots are fully transparent.
                    if (foregroundData > 0.5f)
                    {
                        var materialIndex = this._materialGenerator.GetMaterialIndex(p);
                        Material mat = this._materialGenerator.GetMaterial(materialIndex);
                        color = mat.color;
                    }
                    else
                    {
                        if (this.ShowBackground)
                        {
                            var backgroundData = this._dataGenerator.GenerateBackgroundData(p);
                            if (backgroundData > 0.5f)
                            {
                                var materialIndex = this._materialGenerator.GetMaterialIndex(p);
                                Material mat = this._materialGenerator.GetMaterial(materialIndex, true);
                                color = mat.color;
                            }
                            else
                            {
                                color = this._materialGenerator.BackgroundColors.ToList().RandomItem<Color, Color>(seed);
                            }
                        }
                        else
                        {
                            color = new Color(0, 0, 0, 0);
                        }
                    }
                    colors[i * this.NumberOfDotsY + j] = color;
                }
            }

            // Dot size follows screen height; a 1080 pixel screen gives 1080 / 55, about 19.6.
            VectorPoints vectors = new VectorPoints("Dots" + gameObject.name, points, colors, null, Screen.height / 55f);
            vectors.Draw3D();

            vectorDots = GameObject.Find("Vector Dots" + gameObject.name);

            vectorDots.transform.parent = transform;
            vectorDots.layer = gameObject.layer;
            // At scale 15 one grid step is 15 units, so shifting by -N * 7.5 centres the grid; 20
            // columns span -150 to 135. InFront sets z to -10 instead of 10.
            vectorDots.transform.localPosition = new Vector3(-this.NumberOfDotsX * 7.5f, -this.NumberOfDotsY * 7.5f,  this.InFront ? -10 : 10);
            vectorDots.transform.localScale = new Vector3(15, 15, 1);
        }

        public string GetDescription()
        {
            // Returns an empty string until the climate zone manager has been fetched.
            if (this._materialGenerator == null)
            {
                return string.Empty;
            }
            var zones = this._materialGenerator.ActiveClimateZones.Select(type => type.ToString()).ToArray();

            return "Zones: " + string.Join(", ", zones);
        }
    }
}
