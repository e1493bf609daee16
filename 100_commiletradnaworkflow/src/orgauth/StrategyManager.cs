/*
 * Maps integer ids to ParticipantStrategy objects and runs the matching one to find a workflow
 * step's participants. The static constructor loads the fourteen built-in strategies into the
 * shared default manager. Other instances start empty and gain strategies through
 * registerStrategy. getStrategy and getParticipants search the instance's own map first, then fall
 * back to the default manager, which throws OrgAuthException when it also lacks the id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.dna.core;
using com.miletra.util;

using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.orgauth.strategy;

namespace com.miletra.dna.workflow.orgauth {
	public class StrategyManager {
		private static StrategyManager s_default;
		public static StrategyManager Default {
			get {
				if (null == s_default) {
					s_default = new StrategyManager(null);
				}
				return s_default;
			}
		}

		private WorkflowEngine engine;
		public virtual WorkflowEngine Engine {
			get { return engine; }
		}

		private readonly IDictionary<int, ParticipantStrategy> strategyMap;

		/// <summary>
		/// Keys match each strategy's Id property, so id 6 resolves to DepartmentAdmin.
		/// </summary>
		static StrategyManager() {
			s_default = new StrategyManager(null);
			IDictionary<int, ParticipantStrategy> map = s_default.strategyMap;
			map.Add(1, new AllUsers());
			map.Add(2, new AppointedlUsers());
			map.Add(6, new DepartmentAdmin());
			map.Add(3, new DepartmentUsers());
			map.Add(8, new DeptAdminOfUser());
			map.Add(10, new PostDepOfUser());
			map.Add(11, new PostOfInitiatorDep());
			map.Add(4, new PostUsers());
			map.Add(9, new RoleDepOfUser());
            map.Add(7, new RoleOfDept());
			map.Add(5, new RoleUsers());
            map.Add(12, new UsersFromParam());
            map.Add(14, new PostSuperDeptOfUser());
            map.Add(13, new RoleSuperDeptOfUser());
		}

		public StrategyManager(WorkflowEngine engine) {
			this .engine = engine;
			strategyMap = new Dictionary<int, ParticipantStrategy>();
		}

		public virtual IEnumerator allStrategies() {
			return strategyMap.Values.GetEnumerator();
		}

		/// <summary>
		/// A second strategy with an id already in this map throws OrgAuthException rather than
		/// replacing the first. Only this instance's map is checked, so a custom manager can hold
		/// an id the default also has, and its own copy is found first.
		/// </summary>
		public virtual void registerStrategy(ParticipantStrategy strategy) {
			if (!strategyMap.ContainsKey(strategy.Id))
				strategyMap.Add(strategy.Id, strategy);
			else {
				throw new OrgAuthException("要注册的策略已经存在(name:" + strategy.Name + ",id:" + strategy.Id + ")");
			}
		}

		public virtual ParticipantStrategy getStrategy(int strategy) {

			ParticipantStrategy ps;
            if (!strategyMap.TryGetValue(strategy,out ps)) {
				StrategyManager sm = StrategyManager.Default;
				if (this != sm) {
					return sm.getStrategy(strategy);
				}
				throw new OrgAuthException("指定的策略类型[" + strategy + "]不存在！");
			}

			return ps;
		}

		public virtual IList getParticipants(Object env, WorkflowEngine engine, ProcessInstance process, int id,
				string expr) {

			ParticipantStrategy ps;
			if (!strategyMap.TryGetValue(id, out ps)) {
				StrategyManager sm = StrategyManager.Default;
				if (this != sm) {
					return sm.getParticipants(env, engine, process, id, expr);
				}
				throw new OrgAuthException("指定的策略类型[" + id + "]不存在！");
			}

			return ps.execute(env, engine, process, expr);
		}
	}

}
