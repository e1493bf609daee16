/*
 * Holds one search strategy for each kind of object: field, table, form, task, entity view and
 * data link.
 */
using System;
using CaltaFen.ROL.ParamCheck.Enum;

namespace CaltaFen.ROL.ParamCheck.Relation {
	[Serializable]
	public class SearchConfig {
		public SearchConfig() {
		}

		/// <summary>
		/// Only the field, table and form strategies are set here; task, entity-view and data-link
		/// strategies keep their defaults.
		/// </summary>
		public SearchConfig(FieldSearchStrategy fieldSearchStrategy, TableSearchStrategy tableSearchStrategy,
			FormSearchStrategy formSearchStrategy) {
			FieldSearchStrategy = fieldSearchStrategy;
			TableSearchStrategy = tableSearchStrategy;
			FormSearchStrategy = formSearchStrategy;
			AdjustStrategies();
		}

		/// <summary>
		/// Runs from the constructor, so an override executes before the derived class's
		/// constructor body and cannot rely on its fields yet.
		/// </summary>
		private void AdjustStrategies() {
			AdjustFieldStrategy();
			AdjustFormStrategy();
			AdjustTableStrategy();
			AdjustTaskStrategy();
		}


		public FieldSearchStrategy FieldSearchStrategy { get; set; }


		/// <summary>
		/// Empty here; a subclass overrides it to correct the strategies after construction.
		/// </summary>
		public virtual void AdjustFieldStrategy() {
		}

		public TableSearchStrategy TableSearchStrategy { get; set; }

		public virtual void AdjustTableStrategy() {
		}

		public FormSearchStrategy FormSearchStrategy { get; set; }

		public virtual void AdjustFormStrategy() {
		}


		public TaskSearchStrategy TaskSearchStrategy { get; set;}

		public virtual void AdjustTaskStrategy() {
		}


		public EntityViewSearchStrategy EntityViewSearchStrategy { get; set; }


		public DataLinkSearchStrategy DataLinkSearchStrategy { get; set; }
		
	}
}
