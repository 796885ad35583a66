// Stand-in for the entity-component-system runtime: matchers, groups that hold exactly the
// matching entities, and collectors that gather the entities entering a group.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
    public enum GroupEvent
    {
        Added
    }

    public class Matcher
    {
        readonly Type[] _allOf;

        Matcher(Type[] allOf)
        {
            _allOf = allOf;
        }

        public static Matcher AllOf(params Type[] componentTypes)
        {
            return new Matcher(componentTypes);
        }

        public bool Matches(Entity entity)
        {
            return entity.isEnabled && _allOf.All(entity.HasComponent);
        }
    }

    public class Group
    {
        readonly List<Entity> _entities = new List<Entity>();

        internal event Action<Entity> OnEntityAdded;

        internal Group(Matcher matcher)
        {
            this.matcher = matcher;
        }

        public Matcher matcher { get; private set; }

        public Entity[] GetEntities()
        {
            return _entities.ToArray();
        }

        public bool ContainsEntity(Entity entity)
        {
            return _entities.Contains(entity);
        }

        internal void HandleEntity(Entity entity)
        {
            bool matches = matcher.Matches(entity);
            bool contained = ContainsEntity(entity);
            if (matches && !contained)
            {
                _entities.Add(entity);
                OnEntityAdded?.Invoke(entity);
            }
            else if (!matches && contained)
            {
                _entities.Remove(entity);
            }
        }
    }

    public class Collector
    {
        readonly List<Entity> _collected = new List<Entity>();

        public Collector(Group group, GroupEvent groupEvent)
        {
            group.OnEntityAdded += Collect;
        }

        public List<Entity> collectedEntities { get { return _collected; } }

        public int count { get { return _collected.Count; } }

        public void ClearCollectedEntities()
        {
            _collected.Clear();
        }

        void Collect(Entity entity)
        {
            if (!_collected.Contains(entity))
                _collected.Add(entity);
        }
    }
}
