// Stand-in for the Unity engine, not the engine: an animator controller of states and sub-state
// machines with int and trigger parameters, timed transitions and StateMachineBehaviour callbacks.
// A state may show UI objects while it is current, as its animation clips would.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    public struct AnimatorTransitionInfo
    {
        public float duration;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public sealed class AnimatorTransition
    {
        /// <summary>A state or a sub-state machine; null leaves the state's sub-state machine.</summary>
        public AnimatorNode destination;
        /// <summary>null: taken as soon as the state is reached.</summary>
        public string trigger;
        public float duration;
    }

    public abstract class AnimatorNode
    {
        public string name;
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        public AnimatorNode AddTransition(AnimatorNode destination, string trigger, float duration)
        {
            transitions.Add(new AnimatorTransition { destination = destination, trigger = trigger, duration = duration });
            return this;
        }
    }

    public sealed class AnimatorStateMachine : AnimatorNode
    {
        public AnimatorState defaultState;
    }

    public sealed class AnimatorState : AnimatorNode
    {
        public AnimatorStateMachine machine;
        public GameObject[] shows = new GameObject[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimatorState defaultState;

        /// <summary>
        /// Unity's RuntimeAnimatorController has no AddStateMachine or AddState. In this stub, the
        /// first state added becomes the controller's default and the first state added to a
        /// machine becomes that machine's default. The new machine is only returned, not stored in
        /// the controller.
        /// </summary>
        public AnimatorStateMachine AddStateMachine(string name, params StateMachineBehaviour[] behaviours)
        {
            var m = new AnimatorStateMachine { name = name };
            m.behaviours.AddRange(behaviours);
            return m;
        }

        public AnimatorState AddState(string name, AnimatorStateMachine machine, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = name, machine = machine };
            s.behaviours.AddRange(behaviours);
            if (machine != null && machine.defaultState == null)
            {
                machine.defaultState = s;
            }
            if (defaultState == null)
            {
                defaultState = s;
            }
            return s;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        private Dictionary<StateMachineBehaviour, StateMachineBehaviour> instances;
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private AnimatorState current;
        private AnimatorState previous;
        private float transitionLeft;
        private float transitionDuration;

        /// <summary>The current state's name, for a host that shows it.</summary>
        public string CurrentStateName => current?.name;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        /// <summary>
        /// Only "Base Layer" gives 0, and any other name gives -1, whereas Unity returns the index
        /// of whichever layer has that name.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            return layerName == "Base Layer" ? 0 : -1;
        }

        /// <summary>
        /// This method and GetAnimatorTransitionInfo ignore layerIndex and track a single
        /// transition, whereas in Unity the index picks the layer asked about.
        /// </summary>
        public bool IsInTransition(int layerIndex)
        {
            return transitionLeft > 0;
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            return new AnimatorTransitionInfo { duration = transitionLeft > 0 ? transitionDuration : 0 };
        }

        public void SetInteger(int id, int value)
        {
            ints[id] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(StringToHash(name));
        }

        private IEnumerable<StateMachineBehaviour> Behaviours(AnimatorNode node)
        {
            return node.behaviours.Select(b => instances[b]).ToList();
        }

        /// <summary>Runs once a frame after Update: finishes the transition, updates the state, takes a transition.</summary>
        internal void Tick()
        {
            if (instances == null)
            {
                instances = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
                foreach (var template in AllNodes().SelectMany(n => n.behaviours).Distinct())
                {
                    instances[template] = Instantiate(template);
                }
                Enter(null, runtimeAnimatorController.defaultState, 0);
            }
            if (transitionLeft > 0)
            {
                transitionLeft -= Time.deltaTime;
                if (transitionLeft <= 0)
                {
                    Finish();
                }
            }
            foreach (var b in Behaviours(current))
            {
                Host.Safe(() => b.OnStateUpdate(this, Info(current), 0));
            }
            if (transitionLeft <= 0)
            {
                Take(current);
            }
        }

        private IEnumerable<AnimatorNode> AllNodes()
        {
            var seen = new HashSet<AnimatorNode>();
            var todo = new Stack<AnimatorNode>();
            todo.Push(runtimeAnimatorController.defaultState);
            while (todo.Count > 0)
            {
                AnimatorNode n = todo.Pop();
                if (n != null && seen.Add(n))
                {
                    todo.Push((n as AnimatorState)?.machine);
                    todo.Push((n as AnimatorStateMachine)?.defaultState);
                    n.transitions.ForEach(t => todo.Push(t.destination));
                }
            }
            return seen;
        }

        private static AnimatorStateInfo Info(AnimatorState s)
        {
            return new AnimatorStateInfo { shortNameHash = StringToHash(s.name) };
        }

        private AnimatorTransition Ready(AnimatorNode node)
        {
            AnimatorTransition t = node.transitions.FirstOrDefault(x => x.trigger == null || triggers.Contains(StringToHash(x.trigger)));
            if (t?.trigger != null)
            {
                triggers.Remove(StringToHash(t.trigger));
            }
            return t;
        }

        private void Take(AnimatorState from)
        {
            AnimatorTransition t = Ready(from);
            if (t == null)
            {
                return;
            }
            if (t.destination != null)
            {
                Enter(from, t.destination, t.duration);
                return;
            }
            current = null;
            previous = from;
            Finish();
            foreach (var b in Behaviours(from.machine))
            {
                Host.Safe(() => b.OnStateMachineExit(this, StringToHash(from.machine.name)));
            }
            AnimatorTransition exit = Ready(from.machine);
            Enter(null, exit?.destination ?? runtimeAnimatorController.defaultState, exit?.duration ?? 0);
        }

        private void Enter(AnimatorState from, AnimatorNode destination, float duration)
        {
            var target = destination as AnimatorState ?? ((AnimatorStateMachine)destination).defaultState;
            Finish();
            previous = from;
            current = target;
            transitionDuration = transitionLeft = duration;
            if (from?.machine != target.machine)
            {
                if (from?.machine != null)
                {
                    foreach (var b in Behaviours(from.machine))
                    {
                        Host.Safe(() => b.OnStateMachineExit(this, StringToHash(from.machine.name)));
                    }
                }
                if (target.machine != null)
                {
                    foreach (var b in Behaviours(target.machine))
                    {
                        Host.Safe(() => b.OnStateMachineEnter(this, StringToHash(target.machine.name)));
                    }
                }
            }
            foreach (GameObject go in target.shows)
            {
                go.SetActive(true);
            }
            foreach (var b in Behaviours(target))
            {
                Host.Safe(() => b.OnStateEnter(this, Info(target), 0));
            }
            if (duration <= 0)
            {
                Finish();
            }
        }

        private void Finish()
        {
            transitionLeft = 0;
            if (previous == null)
            {
                return;
            }
            AnimatorState done = previous;
            previous = null;
            foreach (GameObject go in done.shows.Except(current?.shows ?? new GameObject[0]))
            {
                go.SetActive(false);
            }
            foreach (var b in Behaviours(done))
            {
                Host.Safe(() => b.OnStateExit(this, Info(done), 0));
            }
        }
    }
}
