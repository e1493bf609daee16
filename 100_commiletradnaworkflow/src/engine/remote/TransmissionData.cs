/*
 * Holds one remote workflow call as plain public fields: the action, login credentials, target and
 * argument, server routing, process, node and item ids, an async flag, and input and output maps.
 */
namespace com.miletra.dna.workflow.engine.remote {
    using System;
    using System.Collections;

	public class TransmissionData {
		public System.String action;
		public System.String loginUser;
		public System.String loginPassword;
		public System.String target;
		public System.String argument;
		public System.String serverID;
		public System.String[] serverUris;
		public System.String sponsor;
		public System.String process;
		public System.String node;
		public System.String item;
		public System.Boolean async;
		public System.Collections.IDictionary inMap;
		public System.Collections.IDictionary outMap;
		public System.Collections.ICollection dimList;
	}
}
