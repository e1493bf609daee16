/*
 * Hands out a design-time formula controller and a runtime one, each created on first request and
 * reused afterwards. The release methods only drop the cached instance, so the next request builds
 * a new one.
 */
namespace CaltaFen.ROL.Definitions
{
	public class FormulaDefinitionsManagerImpl : IFormulaDefinitionsManager
	{
        private IFormulaDefinitionsDesignController m_DesignController;

        private IFormulaDefinitionsController m_RunController;

		#region IFormulaDefinitionsManager 成员

		public IFormulaDefinitionsDesignController getDesignTimeController()
		{
			if (m_DesignController == null)
			{
				m_DesignController = new FormulaControllerDesignImpl();
			}

			return m_DesignController;
		}

		public IFormulaDefinitionsController getRuntimeController()
		{
			if (m_RunController == null)
			{
				m_RunController = new FormulaControllerImpl();
			}

			return m_RunController;
		}

		public void ReleaseDesignController()
		{
			m_DesignController = null;
		}

		public void ReleaseRunController()
		{
			m_RunController = null;
		}

		#endregion
	}
}
