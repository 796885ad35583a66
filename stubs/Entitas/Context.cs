// Stand-in for the entity-component-system runtime: a context owns entities and their groups.
using System.Collections.Generic;

namespace Entitas
{
    public class Context
    {
        readonly List<Entity> _entities = new List<Entity>();
        readonly Dictionary<Matcher, Group> _groups = new Dictionary<Matcher, Group>();

        public Entity CreateEntity()
        {
            Entity entity = new Entity(this);
            _entities.Add(entity);
            return entity;
        }

        public Group GetGroup(Matcher matcher)
        {
            Group group;
            if (!_groups.TryGetValue(matcher, out group))
            {
                group = new Group(matcher);
                foreach (Entity entity in _entities)
                    group.HandleEntity(entity);
                _groups.Add(matcher, group);
            }
            return group;
        }

        public Collector CreateCollector(Matcher matcher, GroupEvent groupEvent = GroupEvent.Added)
        {
            return new Collector(GetGroup(matcher), groupEvent);
        }

        internal void OnEntityChanged(Entity entity)
        {
            foreach (Group group in new List<Group>(_groups.Values))
                group.HandleEntity(entity);
        }

        internal void OnEntityDestroyed(Entity entity)
        {
            _entities.Remove(entity);
        }
    }
}
