using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Common.Events;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    /// <summary>
    /// A part of a drone. Parts form a tree below the RootDronePart: each is jointed to the part
    /// it was attached to and breaks off when its health runs out. A part saves itself and then
    /// its children.
    /// </summary>
    [RequireComponent(typeof(HealthPool))]
    public class DronePart : NimbatusItem
    {
        public EDronePartType DronePartType;

        /// <summary>
        /// How far from another part of the drone a dragged part may be placed.
        /// </summary>
        public float AttachDistance = 1.5f;

        /// <summary>
        /// Set by parts that bring their own joint; the others get a fixed joint.
        /// </summary>
        [HideInInspector]
        public bool IndividualJoint;

        internal HealthPool HealthPool;
        internal Joint Joint;
        internal bool IsBroken;
        internal bool CanControlDrone;
        internal bool Activated;
        internal DronePart Parent;
        internal readonly List<DronePart> Children = new List<DronePart>();

        /// <summary>
        /// Names the part within its saved drone, so the loaded parts find each other.
        /// </summary>
        internal string LoadedDronePartId;

        /// <summary>
        /// The root of the drone that is being loaded.
        /// </summary>
        private static RootDronePart _loadingRoot;

        public override void Awake()
        {
            base.Awake();
            gameObject.tag = "DronePart";
            HealthPool = gameObject.AddMissingComponent<HealthPool>();
            HealthPool.HasDied += HealthPool_HasDied;
            HealthPool.ValueChanged += HealthPool_ValueChanged;
            if (!IndividualJoint)
            {
                Joint = gameObject.AddMissingComponent<FixedJoint>();
            }
            CanControlDrone = RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone);
            if (string.IsNullOrEmpty(LoadedDronePartId))
            {
                LoadedDronePartId = Guid.NewGuid().ToString();
            }
        }

        private void HealthPool_HasDied(object sender, EventArgs e)
        {
            DronePartBreak();
        }

        /// <summary>
        /// The damage that the player's drone takes counts in the level statistics.
        /// </summary>
        private void HealthPool_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (CanControlDrone && e.NewValue < e.LastValue)
            {
                StatisticManager.AddValue(EStatisticValue.DamageTaken, e.LastValue - e.NewValue);
            }
        }

        public virtual void SetBroken(bool isBroken)
        {
            IsBroken = isBroken;
        }

        /// <summary>
        /// The part breaks off its drone, with the parts attached to it.
        /// </summary>
        protected virtual void DronePartBreak()
        {
            SetBroken(true);
            if (Parent != null)
            {
                DetachFromParent();
                transform.parent = null;
            }
            if (Joint != null)
            {
                Joint.connectedBody = null;
            }
        }

        /// <summary>
        /// Joins the drone below the given part.
        /// </summary>
        internal void AttachTo(DronePart parent)
        {
            Parent = parent;
            parent.Children.Add(this);
            transform.parent = parent.transform;
        }

        /// <summary>
        /// Leaves the part it was attached to, if any.
        /// </summary>
        private void DetachFromParent()
        {
            if (Parent != null)
            {
                Parent.Children.Remove(this);
                Parent = null;
            }
        }

        /// <summary>
        /// A dragged part is placed when it is near a part of the active drone and the drone has
        /// room for it; it then joins the drone below the nearest part.
        /// </summary>
        public override bool ShouldBePlaced()
        {
            var root = DronePartManager.ActiveRootDronePart;
            if (root == null || DronePartManager.GetNumberOfDroneParts<DronePart>(root) >= DronePartManager.MaxNumberOfDroneParts
                || this is Weapons.Weapon && DronePartManager.GetNumberOfDroneParts<Weapons.Weapon>(root) >= DronePartManager.MaxNumberOfWeapons)
            {
                return false;
            }

            var parts = DronePartManager.GetAllDroneParts<DronePart>(root);
            parts.Add(root);
            var nearest = parts.Where(p => p != this)
                .OrderBy(p => Vector2.Distance(p.transform.position, transform.position)).FirstOrDefault();
            if (nearest == null || Vector2.Distance(nearest.transform.position, transform.position) > AttachDistance)
            {
                return false;
            }

            AttachTo(nearest);
            return true;
        }

        /// <summary>
        /// While the drone is customised, a click on a placed part selects it; a draggable one
        /// leaves its place on the drone, with the parts attached to it, and is dragged until the
        /// drop surface places it again. In a flight a click does nothing.
        /// </summary>
        [UsedImplicitly]
        public void OnClick()
        {
            if (RuntimeGlobals.RunningMode != ERunningMode.DroneCustomization)
            {
                return;
            }
            if (IsDraggable && DragAndDropHelper.DraggedItem == null)
            {
                DetachFromParent();
                DragAndDropHelper.DraggedItem = this;
            }
            ItemSelector.SelectedItem = this;
        }

        /// <summary>
        /// Physics takes over: each part is jointed to the part it hangs on and the drone's keys
        /// work.
        /// </summary>
        public void ActivatePhysics()
        {
            if (Rigidbody != null)
            {
                Rigidbody.isKinematic = false;
            }
            if (Joint != null && Parent != null)
            {
                Joint.connectedBody = Parent.Rigidbody;
            }
            Activated = true;
            foreach (var child in Children.ToList())
            {
                child.ActivatePhysics();
            }
        }

        /// <summary>
        /// Destroys the parts attached to this one and takes it off its drone. The part itself is
        /// only deactivated, so that a drone can be loaded into it again.
        /// </summary>
        public void Delete()
        {
            foreach (var child in Children.ToList())
            {
                child.Delete();
                Destroy(child.gameObject);
            }
            Children.Clear();
            DetachFromParent();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// After the id: the part's own id, its parent's, its place below the parent, then its
        /// children, each starting with its item id.
        /// </summary>
        public override void Save(BinaryWriter writer)
        {
            base.Save(writer);
            writer.Write(LoadedDronePartId);
            writer.Write(Parent != null ? Parent.LoadedDronePartId : string.Empty);
            writer.Write(transform.localPosition.x);
            writer.Write(transform.localPosition.y);
            writer.Write(transform.localEulerAngles.z);
            writer.Write(Children.Count);
            foreach (var child in Children)
            {
                child.Save(writer);
            }
        }

        /// <summary>
        /// The children are loaded as new items and attached to the part that their record names
        /// as parent.
        /// </summary>
        public override void Load(BinaryReader reader)
        {
            base.Load(reader);
            LoadedDronePartId = reader.ReadString();
            var parentId = reader.ReadString();
            var position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), 0f);
            var angle = reader.ReadSingle();

            var root = this as RootDronePart ?? _loadingRoot;
            _loadingRoot = root;
            root.AddLoadedDronePart(this);

            var parent = root.GetLoadedDronePart(parentId);
            if (parent != null && parent != this)
            {
                AttachTo(parent);
            }
            transform.localPosition = position;
            transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

            Children.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                ItemManager.LoadItem(reader, true);
            }
        }
    }
}
