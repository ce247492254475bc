// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System.Collections.Generic;
using System.Linq;

namespace Ralvero.Common.AI
{
    public enum NodeState
    {
        Success,
        Failure
    }

    /// <summary>
    /// A node of a behaviour tree; running it sets its status.
    /// </summary>
    public abstract class BehaviorNode
    {
        public NodeState Status { get; protected set; }

        public abstract NodeState Run(UpdateContext context);
    }

    /// <summary>
    /// A condition or action. A leaf that sets no status has succeeded.
    /// </summary>
    public abstract class LeafNode : BehaviorNode
    {
        public abstract void Execute(UpdateContext context);

        public override NodeState Run(UpdateContext context)
        {
            this.Status = NodeState.Success;
            this.Execute(context);
            return this.Status;
        }
    }

    public abstract class Selector : BehaviorNode
    {
        public List<BehaviorNode> ChildNodes { get; } = new List<BehaviorNode>();
    }

    /// <summary>
    /// Runs its children in order until one succeeds; fails when none does.
    /// </summary>
    public class PrioritySelector : Selector
    {
        public override NodeState Run(UpdateContext context)
        {
            this.Status = this.ChildNodes.Any(child => child.Run(context) == NodeState.Success) ? NodeState.Success : NodeState.Failure;
            return this.Status;
        }
    }

    /// <summary>
    /// Runs its children in order until one fails; succeeds when none does.
    /// </summary>
    public class SequenceSelector : Selector
    {
        public override NodeState Run(UpdateContext context)
        {
            this.Status = this.ChildNodes.All(child => child.Run(context) == NodeState.Success) ? NodeState.Success : NodeState.Failure;
            return this.Status;
        }
    }

    /// <summary>
    /// Runs all its children; succeeds when every one does.
    /// </summary>
    public class ConcurrentSelector : Selector
    {
        public override NodeState Run(UpdateContext context)
        {
            var states = this.ChildNodes.Select(child => child.Run(context)).ToList();
            this.Status = states.All(state => state == NodeState.Success) ? NodeState.Success : NodeState.Failure;
            return this.Status;
        }
    }

    /// <summary>
    /// Runs one child picked at random; fails when it has none.
    /// </summary>
    public class RandomSelector : Selector
    {
        public override NodeState Run(UpdateContext context)
        {
            this.Status = this.ChildNodes.Count == 0
                ? NodeState.Failure
                : this.ChildNodes[SessionContext.RandomObject.Next(this.ChildNodes.Count)].Run(context);
            return this.Status;
        }
    }

    /// <summary>
    /// Runs its root once per update.
    /// </summary>
    public class BehaviorTree
    {
        private readonly BehaviorNode root;

        public BehaviorTree(BehaviorNode root)
        {
            this.root = root;
        }

        public void Update(UpdateContext context)
        {
            this.root.Run(context);
        }
    }
}
