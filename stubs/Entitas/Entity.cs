// Stand-in for the entity-component-system runtime: an entity, its components kept by type.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public interface IComponent
    {
    }

    public partial class Entity
    {
        readonly Dictionary<Type, IComponent> _components = new Dictionary<Type, IComponent>();
        readonly Context _context;

        internal Entity(Context context)
        {
            _context = context;
        }

        public bool isEnabled { get; private set; } = true;

        public bool HasComponent(Type type)
        {
            return _components.ContainsKey(type);
        }

        public IComponent GetComponent(Type type)
        {
            IComponent component;
            return _components.TryGetValue(type, out component) ? component : null;
        }

        public void AddComponent(IComponent component)
        {
            if (!isEnabled)
                throw new InvalidOperationException("Cannot add a component to a destroyed entity.");
            if (HasComponent(component.GetType()))
                throw new InvalidOperationException("Entity already has " + component.GetType().Name);
            _components.Add(component.GetType(), component);
            _context.OnEntityChanged(this);
        }

        public void RemoveComponent(Type type)
        {
            if (_components.Remove(type))
                _context.OnEntityChanged(this);
        }

        public void Destroy()
        {
            if (!isEnabled)
                return;
            foreach (Type type in new List<Type>(_components.Keys))
                RemoveComponent(type);
            isEnabled = false;
            _context.OnEntityDestroyed(this);
        }
    }
}
