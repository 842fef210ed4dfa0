// Stand-in for the game engine: the Transform hierarchy (parent, children, sibling order, local and
// world position, rotation and scale) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionField = Vector3.zero;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;

        internal Transform() { }

        internal override void ResetAfterCopy()
        {
            parentField = null;
            children = new List<Transform>();
        }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationField.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation. Unity's value also accounts for
        /// rotated, non-uniformly scaled parents, so the two differ there.
        /// </summary>
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPositionField + localRotationField * Vector3.Scale(localScaleField, point);
            return parentField == null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentField == null ? point : parentField.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Divide(unrotated.x, localScaleField.x), Divide(unrotated.y, localScaleField.y), Divide(unrotated.z, localScaleField.z));
        }

        static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public void Rotate(Vector3 eulers) => localRotation = localRotationField * Quaternion.Euler(eulers);

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        // ---- the hierarchy ----

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null) t = t.parentField;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Walks a copy of the child list taken at the start, so reparenting or destroying children
        /// during a foreach cannot make it skip children. Unity's enumerator reads the live list by
        /// index, so there it can.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField) return;
            for (Transform t = parent; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of a Transform to itself or to one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;

            Detach();
            if (parent != null) AttachTo(parent);
            if (worldPositionStays)
            {
                this.position = worldPosition;
                this.rotation = worldRotation;
                Vector3 parentScale = parentField == null ? Vector3.one : parentField.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool isActive = gameObject.activeInHierarchy;
            if (isActive && !wasActive) EngineLoop.Activate(gameObject);
            else if (wasActive && !isActive) EngineLoop.Deactivate(gameObject);
        }

        internal void AttachTo(Transform parent)
        {
            parentField = parent;
            parent.children.Add(this);
        }

        // Takes this transform out of its parent; as a root, it stays in its former root's scene.
        internal void Detach()
        {
            if (parentField == null) return;
            gameObject.sceneHandle = root.gameObject.sceneHandle;
            parentField.children.RemoveAll(c => ReferenceEquals(c, this));
            parentField = null;
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex()
            => parentField == null ? EngineLoop.RootIndex(gameObject) : parentField.children.FindIndex(c => ReferenceEquals(c, this));

        public void SetAsLastSibling()
        {
            if (parentField == null)
            {
                EngineLoop.SetAsLastRoot(gameObject);
                return;
            }
            parentField.children.RemoveAll(c => ReferenceEquals(c, this));
            parentField.children.Add(this);
        }

        internal override void DestroyNow()
        {
            if (gameObjectField != null && !gameObjectField.destroyed)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            destroyed = true;
        }
    }
}
