/*
 * Base of an executor network: executors are linked into a precedence graph with createLink, which
 * refuses self links and cycles, and SortByLinks orders them by those links and then by Priority.
 * Each executor moves through the STATE_ values: initialize once, then per task execute runs
 * doPreparation and doExecution, and reset returns it to INITIALIZED for the next task.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 执行网络中的一个执行器。createLink 规定先后：前驱执行完，后继才执行。
    /// 生命周期：initialize（doInitialization，只做一次）→ 每个任务 execute（doPreparation、doExecution）
    /// → reset（doReset，准备下一个任务）；ResetAll 释放执行中占用的资源。
    /// </summary>
    public abstract class ExecutorBase : IDisposable
    {
        /// <summary>新建，尚未初始化</summary>
        public const int STATE_CREATED = 0;
        /// <summary>已初始化，可以执行任务</summary>
        public const int STATE_INITIALIZED = 1;
        /// <summary>已为当前任务做好准备</summary>
        public const int STATE_PREPARED = 4;
        /// <summary>当前任务已执行完</summary>
        public const int STATE_EXECUTED = 16;

        /// <summary>
        /// Links are kept on both ends: createLink and removeLink always update the precursor's
        /// _successors and the successor's _precursors together.
        /// </summary>
        private readonly List<ExecutorBase> _precursors = new List<ExecutorBase>();
        private readonly List<ExecutorBase> _successors = new List<ExecutorBase>();

        protected ExecutorBase(ExprGlobalContext context)
        {
            Context = context;
        }

        /// <summary>全局执行环境</summary>
        public ExprGlobalContext Context { get; protected set; }

        /// <summary>没有先后关系的执行器按优先级由小到大执行</summary>
        public int Priority { get; set; }

        /// <summary>状态（STATE_ 常量）</summary>
        public int State { get; protected set; }

        /// <summary>前驱（必须先执行的执行器）</summary>
        public IList<ExecutorBase> Precursors
        {
            // A read-only view over the live list, so callers that change links while walking it
            // must copy it first.
            get { return _precursors.AsReadOnly(); }
        }

        /// <summary>后继</summary>
        public IList<ExecutorBase> Successors
        {
            get { return _successors.AsReadOnly(); }
        }

        /// <summary>规定 precursor 先于 successor 执行</summary>
        public static void createLink(ExecutorBase precursor, ExecutorBase successor)
        {
            if (precursor == successor)
                throw new ExecuteException("执行器不能以自己为前驱");
            // A link is refused when precursor already runs after successor, since it would close
            // a cycle; a link that already exists is skipped, so duplicates never appear in either
            // list.
            if (precursor.isSuccessorOf(successor))
                throw new ExecuteException("执行器<" + precursor.GetName() + ">与<" + successor.GetName() + ">形成循环");
            if (!successor._precursors.Contains(precursor))
            {
                successor._precursors.Add(precursor);
                precursor._successors.Add(successor);
            }
        }

        /// <summary>取消 precursor 与 successor 的先后关系</summary>
        public static void removeLink(ExecutorBase precursor, ExecutorBase successor)
        {
            successor._precursors.Remove(precursor);
            precursor._successors.Remove(successor);
        }

        /// <summary>本执行器是否（直接或间接）在 executor 之后执行</summary>
        public bool isSuccessorOf(ExecutorBase executor)
        {
            // Depth-first walk up the precursor chain; the seen set stops revisiting shared
            // ancestors and keeps the walk finite.
            Stack<ExecutorBase> stack = new Stack<ExecutorBase>(_precursors);
            HashSet<ExecutorBase> seen = new HashSet<ExecutorBase>();
            while (stack.Count > 0)
            {
                ExecutorBase e = stack.Pop();
                if (e == executor)
                    return true;
                if (seen.Add(e))
                {
                    foreach (ExecutorBase p in e._precursors)
                        stack.Push(p);
                }
            }
            return false;
        }

        /// <summary>能否以 executor 为前驱（不形成循环）</summary>
        public bool canAddPrecursor(ExecutorBase executor)
        {
            // executor may precede this only if it is not this and does not already run after
            // this; otherwise createLink would throw.
            return executor != this && !executor.isSuccessorOf(this);
        }

        /// <summary>把 executor 的前驱也作为本执行器的前驱</summary>
        public void CombineProcursors(ExecutorBase executor)
        {
            // The snapshot guards against the list changing while links are added; precursors that
            // are this or would form a cycle are skipped instead of raising.
            foreach (ExecutorBase p in executor._precursors.ToArray())
            {
                if (p != this && canAddPrecursor(p))
                    createLink(p, this);
            }
        }

        /// <summary>初始化（只做一次）</summary>
        public virtual bool initialize(object initInfo)
        {
            if (State != STATE_CREATED)
                return true;
            // State becomes INITIALIZED even when doInitialization returns false, so a failed
            // initialization is not retried by a later call.
            bool result = doInitialization(initInfo);
            State = STATE_INITIALIZED;
            return result;
        }

        /// <summary>执行一个任务</summary>
        public virtual bool execute(object taskInfo)
        {
            // A created executor is first initialized with null; the state is not otherwise
            // checked, so calling execute twice without reset runs the task twice.
            if (State == STATE_CREATED)
                initialize(null);
            doPreparation(taskInfo);
            State = STATE_PREPARED;
            bool result = doExecution(taskInfo);
            State = STATE_EXECUTED;
            return result;
        }

        /// <summary>重新执行一个任务（先复位）</summary>
        public bool runTask(object taskInfo)
        {
            reset();
            return execute(taskInfo);
        }

        /// <summary>当前任务尚未执行时执行它；已执行过时不再执行</summary>
        public virtual bool checkRunTask(object taskInfo)
        {
            // Only STATE_EXECUTED is skipped, so a task runs once between resets however often
            // this is called.
            if (State == STATE_EXECUTED)
                return true;
            return execute(taskInfo);
        }

        /// <summary>复位，准备执行下一个任务</summary>
        public void reset()
        {
            // A created executor has nothing to reset; otherwise doReset runs and the state goes
            // back to INITIALIZED, ready for execute.
            if (State == STATE_CREATED)
                return;
            doReset();
            State = STATE_INITIALIZED;
        }

        /// <summary>复位并释放执行中占用的资源</summary>
        public virtual void ResetAll()
        {
            reset();
        }

        protected virtual bool doInitialization(object initInfo)
        {
            return true;
        }

        protected virtual void doPreparation(object taskInfo)
        {
        }

        protected abstract bool doExecution(object taskInfo);

        protected virtual void doReset()
        {
        }

        /// <summary>处理消息（如统计），处理了时返回 true</summary>
        public virtual bool doMessage(int code, object data, bool recurse)
        {
            return false;
        }

        /// <summary>执行器名称（用于提示）</summary>
        public virtual string GetName()
        {
            return GetType().Name;
        }

        /// <summary>按先后关系与优先级排出执行顺序（前驱在前；同时可执行的按优先级）</summary>
        public static List<T> SortByLinks<T>(IList<T> executors) where T : ExecutorBase
        {
            // Repeatedly picks, among pending executors whose precursors in this list are done,
            // the one with the smallest Priority; precursors outside the list are ignored, and
            // ties keep list order since only a strictly smaller priority replaces the pick. For
            // A(120), B(100), C(140) with A before C: B is picked first, then A, then C.
            List<T> result = new List<T>(executors.Count);
            HashSet<ExecutorBase> members = new HashSet<ExecutorBase>(executors);
            HashSet<ExecutorBase> done = new HashSet<ExecutorBase>();
            List<T> pending = new List<T>(executors);
            while (pending.Count > 0)
            {
                T next = null;
                foreach (T e in pending)
                {
                    bool ready = true;
                    foreach (ExecutorBase p in e._precursors)
                    {
                        if (members.Contains(p) && !done.Contains(p))
                        {
                            ready = false;
                            break;
                        }
                    }
                    if (ready && (next == null || e.Priority < next.Priority))
                        next = e;
                }
                // No ready executor while some are still pending means the remaining ones wait on
                // each other.
                if (next == null)
                    throw new ExecuteException("执行器之间形成循环");
                pending.Remove(next);
                done.Add(next);
                result.Add(next);
            }
            return result;
        }

        public virtual void Dispose()
        {
            ResetAll();
        }
    }
}
