/*
 * Runs startup initialisation once, away from the calling thread. The static constructor runs the
 * first time the type is touched and queues StartInit on the current context's async handler.
 * StartInit then waits six seconds and builds the data definitions, authority integration, data
 * access provider and authority mode, in that order.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl;
using System.Threading;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 作用是在项目启动完成后启动此类中的代码。
	/// </summary>
	public class InitDataAccessProvider
	{
		static InitDataAccessProvider()
		{
			((IAsyncHandler)AppUtils.CurrentContext).AsyncDo(InitDataAccessProvider.StartInit);
		}

		/// <summary>
		/// 项目启动完成后需要初始化的内容写在此方法中。
		/// </summary>
		public static void StartInit(IContext context)
		{
			Thread.Sleep(6000);
			try
			{
				DataDefinitionsManagerFactory.NewInstance();
				ROLAuthorityIntegration.InitDefaultIntegration();	

				DataAccessProvider.InitInstance(context);

				CaltaFen.ROL.Authority.AuthorityMode.AuthorityMode.CurrentMode.ApplyConfiguration();
			}
			catch (System.Exception ex)
			{
				// A failure here is only traced, so once a step throws, the steps after it never
				// run.
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}
	}
}
