/*
 * Provides ordered callback lists for zero to three arguments. Each list pairs a linked list,
 * which keeps invocation order, with a dictionary from each delegate to its node. Add appends a
 * delegate once and ignores one already present. Remove deletes a delegate in constant time
 * through the dictionary. Call invokes the delegates in the order they were added. The list and
 * the dictionary are always changed together, so every registered delegate has exactly one node.
 */
using System.Collections.Generic;
using System;

namespace TMPro
{
    // Non-generic FastAction.
    public class FastAction
    {
        /// <summary>
        /// Holds invocation order; every node here is also the value stored for its delegate in
        /// lookup.
        /// </summary>
        LinkedList<Action> delegates = new LinkedList<Action>();
        Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public void Add(Action rhs)
        {
            // The check uses delegate equality, so the same method on the same target counts as
            // already added even when passed as a new delegate instance.
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            // Removing a delegate that was never added, or was already removed, does nothing.
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // Runs the callbacks in insertion order; with none registered the loop does nothing.
            for (LinkedListNode<Action> node = delegates.First; node != null; node = node.Next)
                node.Value();
        }
    }

    // Generic class with 1 argument.
    public class FastAction<A>
    {
        /// <summary>
        /// Same structure as the non-generic version, with each callback taking one argument.
        /// </summary>
        LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
        Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        public void Add(Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            // Passes the same argument to every callback in insertion order.
            for (LinkedListNode<Action<A>> node = delegates.First; node != null; node = node.Next)
                node.Value(a);
        }
    }

    // Generic class with 2 arguments.
    public class FastAction<A, B>
    {
        /// <summary>
        /// Same structure again, with callbacks taking two arguments.
        /// </summary>
        LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
        Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

        public void Add(Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B> rhs)
        {
            LinkedListNode<Action<A, B>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            for (LinkedListNode<Action<A, B>> node = delegates.First; node != null; node = node.Next)
                node.Value(a, b);
        }
    }

    // Generic class with 3 arguments.
    public class FastAction<A, B, C>
    {
        /// <summary>
        /// Same structure again, with callbacks taking three arguments.
        /// </summary>
        LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
        Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

        public void Add(Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B, C> rhs)
        {
            LinkedListNode<Action<A, B, C>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            for (LinkedListNode<Action<A, B, C>> node = delegates.First; node != null; node = node.Next)
                node.Value(a, b, c);
        }
    }

}
