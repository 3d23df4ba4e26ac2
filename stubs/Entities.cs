// Stand-in for Unity.Entities' hybrid ECS: a ComponentSystem's [Inject] groups are filled from the
// scene's live GameObjects before every OnUpdate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    public class InjectAttribute : Attribute { }

    public class ComponentArray<T> where T : Component
    {
        private readonly T[] items;
        internal ComponentArray(List<GameObject> objects) { items = objects.Select(o => o.GetComponent<T>()).ToArray(); }
        public T this[int index] => items[index];
    }

    public class GameObjectArray
    {
        private readonly GameObject[] items;
        internal GameObjectArray(List<GameObject> objects) { items = objects.ToArray(); }
        public GameObject this[int index] => items[index];
    }

    public abstract class ComponentSystem
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        protected abstract void OnUpdate();

        /// <summary>Fills each [Inject] group with the live objects that carry every component
        /// type its ComponentArrays name, then runs OnUpdate.</summary>
        public void Update()
        {
            foreach (var group in GetType().GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute))))
            {
                var fields = group.FieldType.GetFields(Members);
                var types = fields.Where(f => f.FieldType.IsGenericType)
                    .Select(f => f.FieldType.GetGenericArguments()[0]).ToList();
                // Any GameObject in this stub's scene can join a group, while Unity's hybrid ECS
                // only sees objects that also carry a GameObjectEntity component.
                var matches = Engine.Scene.Where(o => types.All(t => o.GetComponent(t) != null)).ToList();

                object value = Activator.CreateInstance(group.FieldType);
                foreach (var field in fields)
                {
                    field.SetValue(value, field.Name == "Length" ? matches.Count
                        : Activator.CreateInstance(field.FieldType, Members, null, new object[] { matches }, null));
                }
                group.SetValue(this, value);
            }
            OnUpdate();
        }
    }
}
