// Stand-in for the entity-component-system runtime: reactive systems and the list that runs them.
using System.Collections.Generic;

namespace Entitas
{
    public interface IExecuteSystem
    {
        void Execute();
    }

    public abstract class ReactiveSystem : IExecuteSystem
    {
        readonly Collector _collector;
        readonly List<Entity> _buffer = new List<Entity>();

        protected ReactiveSystem(Context context)
        {
            _collector = GetTrigger(context);
        }

        protected abstract Collector GetTrigger(Context context);

        protected abstract bool Filter(Entity entity);

        protected abstract void Execute(List<Entity> entities);

        public void Execute()
        {
            if (_collector.count == 0)
                return;
            foreach (Entity entity in _collector.collectedEntities)
            {
                if (Filter(entity))
                    _buffer.Add(entity);
            }
            _collector.ClearCollectedEntities();
            if (_buffer.Count == 0)
                return;
            try
            {
                Execute(_buffer);
            }
            finally
            {
                _buffer.Clear();
            }
        }
    }

    public class Systems : IExecuteSystem
    {
        readonly List<IExecuteSystem> _systems = new List<IExecuteSystem>();

        public Systems Add(IExecuteSystem system)
        {
            _systems.Add(system);
            return this;
        }

        public void Execute()
        {
            foreach (IExecuteSystem system in _systems)
                system.Execute();
        }
    }
}

namespace Entitas.CodeGenerator
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class SingleEntityAttribute : System.Attribute
    {
    }
}
