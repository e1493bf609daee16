/*
 * Extension point subclass whose Register and UnRegister overrides return without acting on the
 * given assembly or attribute; it also holds a private thread reference.
 */
using CaltaFen.Framework.Asm;
using JC=CaltaFen;
using System.Threading;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class ProcessExtenManger : JC.Framework.Asm.ExtensionPoint
    {
        public override void Register(System.Reflection.Assembly assembly, ExtensionAttribute attribute)
        {
        }

        public override void UnRegister(System.Reflection.Assembly assembly, ExtensionAttribute attribute)
        {
        }

 private
 Thread _QueueThread;

public ProcessExtenManger()
        {
        }

        }
    }
