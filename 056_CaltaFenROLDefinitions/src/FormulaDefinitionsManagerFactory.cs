/*
 * Lazily creates one shared IFormulaDefinitionsManager through LateBindingManager. The check, lock
 * and second check keep concurrent first calls to one instance, and NewInstance returns that same
 * object on every later call.
 */
using System;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    public class FormulaDefinitionsManagerFactory
    {
        static readonly Object InitLock =new object();
        private static IFormulaDefinitionsManager DefaultInstance=null;

        public static IFormulaDefinitionsManager NewInstance()
        {
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<IFormulaDefinitionsManager>();
                    }
                }
            }
            return DefaultInstance;
        }
    }
}
