/*
 * Reads a workflow definition from XML into a Workflow object and writes a Workflow back out as
 * XML. Loading is SAX-driven: startElement pushes a fresh model object for each container element
 * onto modelStack, characters gathers leaf text into cache, and endElement hands that text to the
 * reader for whatever object is on top, then pops finished containers and attaches them to their
 * parent or to the workflow. After parsing, load resolves each transition's head and tail node
 * names into Node references, because nodes appear after transitions in the document. Saving walks
 * the model with the static save* methods through an XMLWriter in a fixed element order. Along the
 * way it clears workflow.Complete whenever a required piece is missing, and writes that flag as
 * the last child.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using com.miletra.xml;
using com.miletra.util;

namespace com.miletra.dna.workflow.define
{
	internal sealed class WorkflowLoader:XmlSaxDefaultHandler
	{
		/// <summary>
		/// Encoding name passed to XMLWriter in save; load leaves encoding detection to the SAX
		/// parser.
		/// </summary>
		public const System.String CHARSET = "GBK";
		
		/// <summary>
		/// Element names are compared against the qualified name the parser reports, prefix
		/// included, so these only match documents that use the jqwf prefix. Several constants
		/// share the same text, such as the Name tags; the reader chosen from the top of modelStack
		/// decides which object receives the value.
		/// </summary>
		private static readonly System.String XML_WORKFLOW = "jqwf:Workflow";
		private static readonly System.String XML_WORKFLOW_GUID = "jqwf:Guid";
		private static readonly System.String XML_WORKFLOW_ISCOMPLETE = "jqwf:Completed";
		private static readonly System.String XML_WORKFLOWHEADER = "jqwf:WorkflowHeader";
		private static readonly System.String XML_WORKFLOWHEADER_ENGINE = "jqwf:Engine";
		private static readonly System.String XML_WORKFLOWHEADER_NAME = "jqwf:Name";
		private static readonly System.String XML_WORKFLOWHEADER_TITLE = "jqwf:Title";
		private static readonly System.String XML_WORKFLOWHEADER_DESCRIPTION = "jqwf:Description";
		private static readonly System.String XML_WORKFLOWHEADER_VERSION = "jqwf:Version";
		private static readonly System.String XML_WORKFLOWHEADER_CREATETIME = "jqwf:CreateTime";
		private static readonly System.String XML_WORKFLOWHEADER_MODIFYTIME = "jqwf:ModifyTime";
		private static readonly System.String XML_WORKFLOWHEADER_OVERTIME = "jqwf:OverTime";
		private static readonly System.String XML_WORKFLOWHEADER_CONDITION = "jqwf:Condition";
		private static readonly System.String XML_PARAMETERS = "jqwf:Parameters";
		private static readonly System.String XML_PARAMETER = "jqwf:Parameter";
		private static readonly System.String XML_PARAMETER_NAME = "jqwf:Name";
		private static readonly System.String XML_PARAMETER_TITLE = "jqwf:Title";
		private static readonly System.String XML_PARAMETER_DESCRIPTION = "jqwf:Description";
		private static readonly System.String XML_PARAMETER_DATATYPE = "jqwf:DataType";
		private static readonly System.String XML_PARAMETER_DEFAULTVALUE = "jqwf:DefaultValue";
		private static readonly System.String XML_PARAMETER_ISPUBLIC = "jqwf:IsPublic";
		private static readonly System.String XML_EXTENDED_DATAS = "jqwf:ExtendedDatas";
		private static readonly System.String XML_EXTENDED_DATA = "jqwf:Data";
		private static readonly System.String XML_EXTENDED_DATA_NAME = "jqwf:Name";
		private static readonly System.String XML_EXTENDED_DATA_VALUE = "jqwf:Value";
		private static readonly System.String XML_DIMENSIONS = "jqwf:Dimensions";
		private static readonly System.String XML_DIMENSION = "jqwf:Dimension";
		private static readonly System.String XML_DIMENSION_NAME = "jqwf:Name";
		private static readonly System.String XML_DIMENSION_TITLE = "jqwf:Title";
		private static readonly System.String XML_DIMENSION_DATATYPE = "jqwf:DataType";
		private static readonly System.String XML_DIMENSION_DEFAULTVALUE = "jqwf:DefaultValue";
		private static readonly System.String XML_NODES = "jqwf:Nodes";
		private static readonly System.String XML_NODE = "jqwf:Node";
		private static readonly System.String XML_NODE_NAME = "jqwf:Name";
		private static readonly System.String XML_NODE_TITLE = "jqwf:Title";
		private static readonly System.String XML_NODE_DESCRIPTION = "jqwf:Description";
		private static readonly System.String XML_NODE_NODETYPE = "jqwf:NodeType";
		private static readonly System.String XML_NODE_AGGREGATIONTYPE = "jqwf:AggregationType";
		private static readonly System.String XML_NODE_RADIATIONTYPE = "jqwf:RadiationType";
		private static readonly System.String XML_NODE_ALLOWSENDBACK = "jqwf:AllowSendBack";
		private static readonly System.String XML_NODE_ALLOWRETRIEVE = "jqwf:AllowRetrieve";
		private static readonly System.String XML_NODE_NEWVERSION = "jqwf:NewVersion";
		private static readonly System.String XML_NODE_ALLOWFREEFLOW = "jqwf:AllowFreeFlow";
		private static readonly System.String XML_NODE_ISASYNC = "jqwf:IsAsync";
		private static readonly System.String XML_NODE_MULTISUBSCRIPTACTION = "jqwf:MultiSubscriptAction";
		private static readonly System.String XML_NODE_INTRANSITIONS = "jqwf:InTransitions";
		private static readonly System.String XML_NODE_OUTTRANSITIONS = "jqwf:OutTransitions";
		private static readonly System.String XML_NODE_INTRANSITION = "jqwf:InTransition";
		private static readonly System.String XML_NODE_OUTTRANSITION = "jqwf:OutTransition";
		private static readonly System.String XML_NODE_NODESTYLE = "jqwf:NodeStyle";
		private static readonly System.String XML_NODESTYLE_LEFT = "jqwf:left";
		private static readonly System.String XML_NODESTYLE_TOP = "jqwf:top";
		private static readonly System.String XML_NODESTYLE_WIDTH = "jqwf:width";
		private static readonly System.String XML_NODESTYLE_HEIGHT = "jqwf:height";
		private static readonly System.String XML_NODESTYLE_COLOR = "jqwf:color";
		private static readonly System.String XML_NODE_BINDINGWORKS = "jqwf:BindingWorks";
		private static readonly System.String XML_BINDINGWORK = "jqwf:BindingWork";
		private static readonly System.String XML_BINDINGWORK_HANDLER = "jqwf:Handler";
		private static readonly System.String XML_BINDINGWORK_TITLE = "jqwf:Title";
		private static readonly System.String XML_BINDINGWORK_WORKITEM = "jqwf:WorkItem";
		private static readonly System.String XML_BINDINGWORK_WORKREF = "jqwf:WorkRef";
		private static readonly System.String XML_BINDINGWORK_WORKDATA = "jqwf:WorkData";
		private static readonly System.String XML_BINDINGWORK_PARAMETERMAPS = "jqwf:ParameterMaps";
		private static readonly System.String XML_PARAMETERMAP = "jqwf:ParameterMap";
		private static readonly System.String XML_PARAMETERMAP_FLOWPARAM = "jqwf:FlowParam";
		private static readonly System.String XML_PARAMETERMAP_WORKPARAM = "jqwf:WorkParam";
		private static readonly System.String XML_PARAMETERMAP_PARAMTYPE = "jqwf:ParamType";
		private static readonly System.String XML_PARAMETERMAP_MAPTYPE = "jqwf:MapType";
		private static readonly System.String XML_NODE_PARTICIPANTS = "jqwf:Participants";
		private static readonly System.String XML_PARTICIPANT = "jqwf:Participant";
		private static readonly System.String XML_PARTICIPANT_MODE = "jqwf:Mode";
		private static readonly System.String XML_PARTICIPANT_STRATEGE = "jqwf:Stratege";
		private static readonly System.String XML_PARTICIPANT_TITLE = "jqwf:Title";
		private static readonly System.String XML_PARTICIPANT_EXPRESSION = "jqwf:Expression";
		private static readonly System.String XML_NODE_ACTIONS = "jqwf:Actions";
		private static readonly System.String XML_ACTION = "jqwf:Action";
		private static readonly System.String XML_ACTION_ID = "jqwf:Id";
		private static readonly System.String XML_ACTION_TITLE = "jqwf:Title";
		private static readonly System.String XML_ACTION_DESCRIPTION = "jqwf:Description";
		private static readonly System.String XML_ACTION_SCRIPT = "jqwf:Script";
		private static readonly System.String XML_NODE_NODEEVENTS = "jqwf:NodeEvents";
		private static readonly System.String XML_NODEEVENTS_BEFOREINIT = "jqwf:BeforeInit";
		private static readonly System.String XML_NODEEVENTS_AFTERINIT = "jqwf:AfterInit";
		private static readonly System.String XML_NODEEVENTS_BEFORESTART = "jqwf:BeforeStart";
		private static readonly System.String XML_NODEEVENTS_AFTERSTART = "jqwf:AfterStart";
		private static readonly System.String XML_NODEEVENTS_BEFORESUSPENDWORK = "jqwf:BeforeSuspendWork";
		private static readonly System.String XML_NODEEVENTS_AFTERSUSPENDWORK = "jqwf:AfterSuspendWork";
		private static readonly System.String XML_NODEEVENTS_BEFORERESUME = "jqwf:BeforeResume";
		private static readonly System.String XML_NODEEVENTS_AFTERRESUME = "jqwf:AfterResume";
		private static readonly System.String XML_NODEEVENTS_BEFORECOMPLETE = "jqwf:BeforeComplete";
		private static readonly System.String XML_NODEEVENTS_AFTERCOMPLETE = "jqwf:AfterComplete";
		private static readonly System.String XML_NODE_TIMEEVENTS = "jqwf:TimeEvents";
		private static readonly System.String XML_TIMEEVENT = "jqwf:TimeEvent";
		private static readonly System.String XML_TIMEEVENT_TIMEEVENTSTRATEGE = "jqwf:TimeEventStratege";
		private static readonly System.String XML_TIMEEVENT_CYCLE = "jqwf:Cycle";
		private static readonly System.String XML_TIMEEVENT_CYCLEUNIT = "jqwf:CycleUnit";
		private static readonly System.String XML_TIMEEVENT_MAXCOUNT = "jqwf:MaxCount";
		private static readonly System.String XML_TIMEEVENT_SCRIPT = "jqwf:Script";
		private static readonly System.String XML_TIMEEVENT_NAME = "jqwf:Name";
		private static readonly System.String XML_TRANSITIONS = "jqwf:Transitions";
		private static readonly System.String XML_TRANSITION = "jqwf:Transition";
		private static readonly System.String XML_TRANSITION_NAME = "jqwf:Name";
		private static readonly System.String XML_TRANSITION_TITLE = "jqwf:Title";
		private static readonly System.String XML_TRANSITION_DESCRIPTION = "jqwf:Description";
		/// <summary>
		/// PrevNode/HeadNode and NextNode/TailNode are both accepted on load, but save only writes
		/// the PrevNode and NextNode forms.
		/// </summary>
		private static readonly System.String XML_TRANSITION_HEADNODE = "jqwf:PrevNode";
		private static readonly System.String XML_TRANSITION_HEADNODE_2 = "jqwf:HeadNode";
		private static readonly System.String XML_TRANSITION_TAILNODE = "jqwf:NextNode";
		private static readonly System.String XML_TRANSITION_TAILNODE_2 = "jqwf:TailNode";
		private static readonly System.String XML_TRANSITION_SCRIPT = "jqwf:Script";
		private static readonly System.String XML_TRANSITION_STARTPOINT = "jqwf:StartPoint";
		private static readonly System.String XML_TRANSITION_ENDPOINT = "jqwf:EndPoint";
		private static readonly System.String XML_TRANSITION_POINTS = "jqwf:Points";
		private static readonly System.String XML_POINT = "jqwf:Point";
		private static readonly System.String XML_POINT_X = "jqwf:X";
		private static readonly System.String XML_POINT_Y = "jqwf:Y";
		
		private const System.String XML_PREFIX = "jqwf:";
		
		
		/// <summary>
		/// Text of the leaf element being read. It is appended to only while currentTag is set and
		/// is emptied at every end tag.
		/// </summary>
		private System.Text.StringBuilder cache;
		/// <summary>
		/// Qualified name of the open leaf element, or null between leaves and for any element that
		/// startElement treats as a container or wrapper. A non-null value is what makes endElement
		/// call fillObject.
		/// </summary>
		private System.String currentTag;
		/// <summary>
		/// Node currently being parsed, or null outside a Node element. When an ExtendedDatas list
		/// closes, this decides whether it belongs to that node or to the workflow.
		/// </summary>
		private Node currentNode = null;
		
		/// <summary>
		/// Target object filled in place. It is also the first entry pushed on modelStack and
		/// receives every top-level dimension, parameter, node and transition.
		/// </summary>
		private Workflow workflow;
		/// <summary>
		/// Used as a stack of the open model objects, with the last element as the top. Nesting in
		/// the document must match the casts in endElement, e.g. a BindingWork must close while its
		/// Node is the next entry down.
		/// </summary>
		private System.Collections.ArrayList modelStack;
		
        /// <summary>
        /// Private because loaders are only created inside load, one per parse, so the stack and
        /// cache start empty each time.
        /// </summary>
        private WorkflowLoader(Workflow workflow)
        {
            this.workflow = workflow;
            modelStack = new System.Collections.ArrayList();
            cache = new System.Text.StringBuilder();
        }
		
		/// <summary>
		/// Classifies each opening tag into one of three cases: a container that gets a new model
		/// object pushed, a wrapper such as Nodes or WorkflowHeader that is ignored so its children
		/// go to the object already on top, or anything else, which is treated as a leaf whose text
		/// will be read. Because WorkflowHeader and NodeStyle push nothing, header fields land in
		/// readWorkflow and style fields in readNode.
		/// </summary>
		public override void  startElement(System.String uri, System.String localName, System.String name, SaxAttributesSupport attributes)
		{
			if (XML_WORKFLOW.Equals(name))
			{
				// The caller's workflow becomes the stack bottom, so workflow-level leaves like
				// Guid and the header fields are dispatched to readWorkflow.
				modelStack.Add(this.workflow);
			}
			else if (XML_DIMENSIONS.Equals(name))
			{
			}
			else if (XML_DIMENSION.Equals(name))
			{
				modelStack.Add(new Dimension());
			}
			else if (XML_PARAMETERS.Equals(name))
			{
			}
			else if (XML_PARAMETER.Equals(name))
			{
				modelStack.Add(new Parameter());
			}
			else if (XML_NODES.Equals(name))
			{
			}
			else if (XML_NODE.Equals(name))
			{
				// Kept both on the stack and in currentNode so ExtendedDatas inside this node can
				// find its owner at close time.
				currentNode = new Node();
				modelStack.Add(currentNode);
			}
			else if (XML_NODE_BINDINGWORKS.Equals(name))
			{
			}
			else if (XML_BINDINGWORK.Equals(name))
			{
				modelStack.Add(new BindingWork());
			}
			else if (XML_BINDINGWORK_PARAMETERMAPS.Equals(name))
			{
			}
			else if (XML_PARAMETERMAP.Equals(name))
			{
				modelStack.Add(new ParameterMap());
			}
			else if (XML_NODE_PARTICIPANTS.Equals(name))
			{
			}
			else if (XML_PARTICIPANT.Equals(name))
			{
				modelStack.Add(new Participant());
			}
			else if (XML_NODE_ACTIONS.Equals(name))
			{
			}
			else if (XML_ACTION.Equals(name))
			{
				modelStack.Add(new Action());
			}
			else if (XML_NODE_NODEEVENTS.Equals(name))
			{
				// NodeEvents has no plural wrapper, so this tag both opens and closes the single
				// events object of the enclosing node.
				modelStack.Add(new NodeEvents());
			}
			else if (XML_NODE_TIMEEVENTS.Equals(name))
			{
			}
			else if (XML_TIMEEVENT.Equals(name))
			{
				modelStack.Add(new TimeEvent());
			}
			else if (XML_TRANSITIONS.Equals(name))
			{
			}
			else if (XML_TRANSITION.Equals(name))
			{
				modelStack.Add(new Transition());
			}
			else if (XML_TRANSITION_POINTS.Equals(name))
			{
			}
			else if (XML_POINT.Equals(name))
			{
				modelStack.Add(new Point());
			}
			else if (XML_WORKFLOWHEADER.Equals(name))
			{
			}
			else if (XML_NODE_NODESTYLE.Equals(name))
			{
			}
			else if (XML_EXTENDED_DATAS.Equals(name))
			{
				// A plain list collects extended data as alternating name and value strings. Data
				// elements push nothing, so their Name and Value leaves append straight to this
				// list.
				modelStack.Add(new System.Collections.ArrayList());
			}
			else if (XML_EXTENDED_DATA.Equals(name))
			{
			}
			else
			{
				// Any unrecognised tag counts as a leaf. Its text is collected until the matching
				// end tag; tags the readers do not know are then silently ignored.
				currentTag = name;
			}
		}
		
		/// <summary>
		/// SAX may deliver one text node in several chunks, so chunks are appended to cache rather
		/// than assigned. A chunk made only of whitespace is dropped, which discards the
		/// indentation between elements; non-blank chunks are kept untrimmed.
		/// </summary>
		public override void characters(char[] ch, int start, int length)
		{
			System.String tmp = new System.String(ch,start,length);
			if(!tmp.Trim().Equals("") && currentTag != null)
			cache.Append(tmp);
		}
		
		/// <summary>
		/// Dispatches the collected leaf text to the reader that matches the type of the object on
		/// top of the stack, so the same tag name, e.g. Name, sets different fields depending on
		/// the enclosing container. If the top object matches no branch, the value is dropped.
		/// </summary>
		private void  fillObject(System.String value_Renamed)
		{
			System.Object o = modelStack[modelStack.Count - 1];
			
			if (o is Workflow)
			{
				readWorkflow((Workflow) o, currentTag, value_Renamed);
			}
			else if (o is Parameter)
			{
				readParameter((Parameter) o, currentTag, value_Renamed);
			}
			else if (o is Node)
			{
				readNode((Node) o, currentTag, value_Renamed);
			}
			else if (o is BindingWork)
			{
				readBindingWork((BindingWork) o, currentTag, value_Renamed);
			}
			else if (o is ParameterMap)
			{
				readParameterMap((ParameterMap) o, currentTag, value_Renamed);
			}
			else if (o is Participant)
			{
				readParticipant((Participant) o, currentTag, value_Renamed);
			}
			else if (o is Action)
			{
				readAction((Action) o, currentTag, value_Renamed);
			}
			else if (o is NodeEvents)
			{
				readNodeEvents((NodeEvents) o, currentTag, value_Renamed);
			}
			else if (o is TimeEvent)
			{
				readTimeEvent((TimeEvent) o, currentTag, value_Renamed);
			}
			else if (o is Transition)
			{
				readTransition((Transition) o, currentTag, value_Renamed);
			}
			else if (o is Point)
			{
				readPoint((Point) o, currentTag, value_Renamed);
			}
			else if (o is Dimension)
			{
				readDimension((Dimension) o, currentTag, value_Renamed);
			}
			else if (o is System.Collections.ArrayList)
			{
				// Only the ExtendedDatas container is pushed as a bare ArrayList, so this branch
				// always means extended data.
				readExtendedDatas((System.Collections.IList) o, currentTag, value_Renamed);
			}
		}
		
		/// <summary>
		/// Runs in two phases: first any pending leaf text is stored into the top object, then, if
		/// this tag closes a container, that object is popped and attached to its owner. Example:
		/// for &lt;/jqwf:Name&gt;&lt;/jqwf:Parameter&gt;, the first end tag fills the Parameter's
		/// name and resets currentTag, so the second one only pops the Parameter and adds it to
		/// workflow.Parameters.
		/// </summary>
		public override void  endElement(System.String uri, System.String localName, System.String name)
		{
			// An empty leaf still reaches the readers, as an empty string, because
			// cache.ToString() returns "" when no text was gathered.
			if(currentTag != null) fillObject(cache.ToString());
			
			if (XML_WORKFLOW.Equals(name))
			{
				// Pops the workflow itself; the caller already holds the reference, so nothing
				// else needs doing.
				SupportClass.StackSupport.Pop(modelStack);
			}
			else if (XML_DIMENSION.Equals(name))
			{
				Dimension o = (Dimension) SupportClass.StackSupport.Pop(modelStack);
				this.workflow.Dimensions.add(o);
			}
			else if (XML_PARAMETER.Equals(name))
			{
				Parameter o = (Parameter) SupportClass.StackSupport.Pop(modelStack);
				this.workflow.Parameters.add(o);
			}
			else if (XML_NODE.Equals(name))
			{
				Node node = (Node) SupportClass.StackSupport.Pop(modelStack);
				// Cleared so that an ExtendedDatas after this node, at workflow level, is assigned
				// to the workflow instead.
				currentNode = null;
				this.workflow.Nodes.add(node);
			}
			else if (XML_BINDINGWORK.Equals(name))
			{
				BindingWork o = (BindingWork) SupportClass.StackSupport.Pop(modelStack);
				// Peeks rather than pops: the Node must stay on the stack until its own end tag so
				// that later children can still attach to it.
				Node node = (Node) modelStack[modelStack.Count - 1];
				node.BindingWorks.add(o);
			}
			else if (XML_PARAMETERMAP.Equals(name))
			{
				ParameterMap o = (ParameterMap) SupportClass.StackSupport.Pop(modelStack);
				BindingWork bw = (BindingWork) modelStack[modelStack.Count - 1];
				bw.ParameterMaps.add(o);
			}
			else if (XML_PARTICIPANT.Equals(name))
			{
				Participant o = (Participant) SupportClass.StackSupport.Pop(modelStack);
				Node node = (Node) modelStack[modelStack.Count - 1];
				node.Participants.add(o);
			}
			else if (XML_ACTION.Equals(name))
			{
				Action a = (Action) SupportClass.StackSupport.Pop(modelStack);
				Node node = (Node) modelStack[modelStack.Count - 1];
				node.Actions.add(a);
			}
			else if (XML_NODE_NODEEVENTS.Equals(name))
			{
				NodeEvents o = (NodeEvents) SupportClass.StackSupport.Pop(modelStack);
				Node node = (Node) modelStack[modelStack.Count - 1];
				// Assigned rather than added, so a second NodeEvents element in the same node
				// replaces the first.
				node.NodeEvents = o;
			}
			else if (XML_TIMEEVENT.Equals(name))
			{
				TimeEvent o = (TimeEvent) SupportClass.StackSupport.Pop(modelStack);
				Node node = (Node) modelStack[modelStack.Count - 1];
				node.TimeEvents.add(o);
			}
			else if (XML_TRANSITION.Equals(name))
			{
				Transition transition = (Transition) SupportClass.StackSupport.Pop(modelStack);
				this.workflow.Transitions.add(transition);
			}
			else if (XML_POINT.Equals(name))
			{
				Point p = (Point) SupportClass.StackSupport.Pop(modelStack);
				Transition t = (Transition) modelStack[modelStack.Count - 1];
				t.Points.add(p);
			}
			else if (XML_EXTENDED_DATAS.Equals(name))
			{
				System.Collections.IList o = (System.Collections.IList) SupportClass.StackSupport.Pop(modelStack);
				// Looks at currentNode instead of the stack, since after the pop the owner is
				// whatever object is now on top.
				if (currentNode != null)
				{
					// The name/value list is converted to a string array whose even indexes hold
					// names and odd indexes hold values, the layout saveExtendedDatas expects.
					currentNode.ExtendedDatas = Utils.stringListToArray(o);
				}
				else
				{
					this.workflow.ExtendedDatas = Utils.stringListToArray(o);
				}
			}
			// Reset on every end tag, containers and wrappers included, so text between sibling
			// elements is never carried into the next leaf.
			currentTag = null;
			cache.Remove(0, cache.Length);
		}
		
		/// <summary>
		/// Boolean and numeric fields go through Parse, so a missing or malformed value throws.
		/// load wraps that in a WorkflowException and stops the whole load. Completed overrides the
		/// true that load sets before parsing.
		/// </summary>
		private void  readWorkflow(Workflow workflow, System.String tagName, System.String value_Renamed)
		{
			if (XML_WORKFLOW_GUID.Equals(tagName))
			{
				workflow.Guid = value_Renamed;
			}
			else if (XML_WORKFLOW_ISCOMPLETE.Equals(tagName))
			{
				workflow.Complete = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_WORKFLOWHEADER_ENGINE.Equals(tagName))
			{
				workflow.EngineID = value_Renamed;
			}
			else if (XML_WORKFLOWHEADER_NAME.Equals(tagName))
			{
				workflow.Name = value_Renamed;
			}
			else if (XML_WORKFLOWHEADER_TITLE.Equals(tagName))
			{
				workflow.Title = value_Renamed;
			}
			else if (XML_WORKFLOWHEADER_DESCRIPTION.Equals(tagName))
			{
				workflow.Description = value_Renamed;
			}
			else if (XML_WORKFLOWHEADER_VERSION.Equals(tagName))
			{
				workflow.Version = System.Int64.Parse(value_Renamed);
			}
			else if (XML_WORKFLOWHEADER_CREATETIME.Equals(tagName))
			{
				workflow.CreateTime = parseDate(value_Renamed);
			}
			else if (XML_WORKFLOWHEADER_MODIFYTIME.Equals(tagName))
			{
				workflow.ModifyTime = parseDate(value_Renamed);
			}
			else if (XML_WORKFLOWHEADER_OVERTIME.Equals(tagName))
			{
				workflow.OverTime = System.Int32.Parse(value_Renamed);
			}
			else if (XML_WORKFLOWHEADER_CONDITION.Equals(tagName))
			{
				// An empty Condition element is stored as null, matching saveWorkflowHeader, which
				// writes the element only when Condition is non-null.
				if (value_Renamed != null && value_Renamed.Length > 0)
					workflow.Condition = value_Renamed;
				else
					workflow.Condition = null;
			}
		}
		
        /// <summary>
        /// Name and Value are treated alike: each value is appended in document order. The
        /// name/value pairing therefore depends only on the order of the elements, not on their
        /// tags.
        /// </summary>
        private void readExtendedDatas(System.Collections.IList datas, System.String tagName, System.String value_Renamed)
        {
            if (XML_EXTENDED_DATA_NAME.Equals(tagName))
            {
                datas.Add(value_Renamed);
            }
            else if (XML_EXTENDED_DATA_VALUE.Equals(tagName))
            {
                datas.Add(value_Renamed);
            }
        }
		
		/// <summary>
		/// DataType is turned into a ParameterType by title, the same form saveDimension writes
		/// back through DataType.Title.
		/// </summary>
		private void readDimension(Dimension dimension, System.String tagName, System.String value_Renamed)
		{
			if (XML_DIMENSION_NAME.Equals(tagName))
			{
				dimension.Name = value_Renamed;
			}
			else if (XML_DIMENSION_TITLE.Equals(tagName))
			{
				dimension.Title = value_Renamed;
			}
			else if (XML_DIMENSION_DATATYPE.Equals(tagName))
			{
				dimension.DataType = ParameterType.findByTitle(value_Renamed);
			}
			else if (XML_DIMENSION_DEFAULTVALUE.Equals(tagName))
			{
				dimension.DefaultValue = value_Renamed;
			}
		}
		
		/// <summary>
		/// IsPublic must be a value System.Boolean.Parse accepts, such as True or false;
		/// saveParameter writes it through Convert.ToString, which produces one of those.
		/// </summary>
		private void  readParameter(Parameter parameter, System.String tagName, System.String value_Renamed)
		{
			if (XML_PARAMETER_NAME.Equals(tagName))
			{
				parameter.Name = value_Renamed;
			}
			else if (XML_PARAMETER_TITLE.Equals(tagName))
			{
				parameter.Title = value_Renamed;
			}
			else if (XML_PARAMETER_DESCRIPTION.Equals(tagName))
			{
				parameter.Description = value_Renamed;
			}
			else if (XML_PARAMETER_DATATYPE.Equals(tagName))
			{
				parameter.DataType = ParameterType.findByTitle(value_Renamed);
			}
			else if (XML_PARAMETER_DEFAULTVALUE.Equals(tagName))
			{
				parameter.DefaultValue = value_Renamed;
			}
			else if (XML_PARAMETER_ISPUBLIC.Equals(tagName))
			{
				parameter.Public = System.Boolean.Parse(value_Renamed);
			}
		}
		
		/// <summary>
		/// HeadNodeString and TailNodeString hold only node names here. The Node references are
		/// filled in by fillTransitionHeadAndTailNode once every node has been read.
		/// </summary>
		private void  readTransition(Transition transition, System.String tagName, System.String value_Renamed)
		{
			if (XML_TRANSITION_NAME.Equals(tagName))
			{
				transition.Name = value_Renamed;
			}
			else if (XML_TRANSITION_TITLE.Equals(tagName))
			{
				transition.Title = value_Renamed;
			}
			else if (XML_TRANSITION_DESCRIPTION.Equals(tagName))
			{
				transition.Description = value_Renamed;
			}
			else if (XML_TRANSITION_HEADNODE.Equals(tagName) || XML_TRANSITION_HEADNODE_2.Equals(tagName))
			{
				transition.HeadNodeString = value_Renamed;
			}
			else if (XML_TRANSITION_TAILNODE.Equals(tagName) || XML_TRANSITION_TAILNODE_2.Equals(tagName))
			{
				transition.TailNodeString = value_Renamed;
			}
			else if (XML_TRANSITION_SCRIPT.Equals(tagName))
			{
				// The Script element of a transition is stored as its Condition, the field
				// saveTransition writes back as Script.
				transition.Condition = value_Renamed;
			}
			else if (XML_TRANSITION_STARTPOINT.Equals(tagName))
			{
				// StartPoint holds "x,y". For example "120,45" splits into two parts and sets
				// Start to (120,45). A value like "120," leaves one part after empty entries are
				// removed and is skipped, so Start is left unchanged.
				if (!StringUtils.isEmpty(value_Renamed))
				{
					System.String[] _points = value_Renamed.Split(new String[] {","}, StringSplitOptions.RemoveEmptyEntries);
					if (_points.Length == 2)
					{
						Point p = new Point();
						try 
						{
							p.x = System.Int32.Parse(_points[0]);
							p.y = System.Int32.Parse(_points[1]);
							// Start is assigned only after both numbers parse, so a bad y value
							// leaves the transition without a start point, not with a half-filled
							// one.
							transition.Start = p;
						}
						catch (System.FormatException e)
						{
							// A parse error here is printed and swallowed rather than thrown, so
							// one bad coordinate does not stop the load.
							SupportClass.WriteStackTrace(e, Console.Error);
						}
					}
				}
			}
			else if (XML_TRANSITION_ENDPOINT.Equals(tagName))
			{
				// Same "x,y" rule as StartPoint, applied to End.
				if (!StringUtils.isEmpty(value_Renamed))
				{
					System.String[] _points = value_Renamed.Split(new String[] {","}, StringSplitOptions.RemoveEmptyEntries);
					if (_points.Length == 2)
					{
						Point p = new Point();
						try
						{
							p.x = System.Int32.Parse(_points[0]);
							p.y = System.Int32.Parse(_points[1]);
							transition.End = p;
						}
						catch (System.FormatException e)
						{
							SupportClass.WriteStackTrace(e, Console.Error);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// X and Y of one bend point in a transition's Points list; both must be integers or
		/// parsing throws.
		/// </summary>
		private void  readPoint(Point point, System.String tagName, System.String value_Renamed)
		{
			if (XML_POINT_X.Equals(tagName))
			{
				point.x = System.Int32.Parse(value_Renamed);
			}
			else if (XML_POINT_Y.Equals(tagName))
			{
				point.y = System.Int32.Parse(value_Renamed);
			}
		}
		
		/// <summary>
		/// Receives both the node's own leaves and those of its NodeStyle wrapper, since NodeStyle
		/// pushes nothing. Enum-like fields are looked up by the title that save writes.
		/// </summary>
		private void  readNode(Node node, System.String tagName, System.String value_Renamed)
		{
			if (XML_NODESTYLE_LEFT.Equals(tagName))
			{
				node.Left = System.Int32.Parse(value_Renamed);
			}
			else if (XML_NODESTYLE_TOP.Equals(tagName))
			{
				node.Top = System.Int32.Parse(value_Renamed);
			}
			else if (XML_NODESTYLE_WIDTH.Equals(tagName))
			{
				node.Width = System.Int32.Parse(value_Renamed);
			}
			else if (XML_NODESTYLE_HEIGHT.Equals(tagName))
			{
				node.Height = System.Int32.Parse(value_Renamed);
			}
			else if (XML_NODESTYLE_COLOR.Equals(tagName))
			{
				node.Color = System.Int32.Parse(value_Renamed);
			}
			else if (XML_NODE_NAME.Equals(tagName))
			{
				node.Name = value_Renamed;
			}
			else if (XML_NODE_TITLE.Equals(tagName))
			{
				node.Title = value_Renamed;
			}
			else if (XML_NODE_DESCRIPTION.Equals(tagName))
			{
				node.Description = value_Renamed;
			}
			else if (XML_NODE_NODETYPE.Equals(tagName))
			{
				node.NodeType = NodeType.findByTitle(value_Renamed);
			}
			else if (XML_NODE_AGGREGATIONTYPE.Equals(tagName))
			{
				node.AggregationMode = NodeAggregationType.findByTitle(value_Renamed);
			}
			else if (XML_NODE_RADIATIONTYPE.Equals(tagName))
			{
				node.RadiationMode = NodeRadiationType.findByTitle(value_Renamed);
			}
			else if (XML_NODE_INTRANSITION.Equals(tagName))
			{
				// Looks up the transition by name in workflow.Transitions, so transitions must
				// already be loaded when the node is read. saveWorkflow writes Transitions before
				// Nodes to keep that order.
				node.InTransitions.add(this.workflow.Transitions.find(value_Renamed));
			}
			else if (XML_NODE_OUTTRANSITION.Equals(tagName))
			{
				node.OutTransitions.add(this.workflow.Transitions.find(value_Renamed));
			}
			else if (XML_NODE_ALLOWSENDBACK.Equals(tagName))
			{
				node.AllowSendback = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_NODE_ALLOWRETRIEVE.Equals(tagName))
			{
				node.AllowRetrieve = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_NODE_NEWVERSION.Equals(tagName))
			{
				node.NewVersion = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_NODE_ALLOWFREEFLOW.Equals(tagName))
			{
				node.AllowFreeFlow = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_NODE_ISASYNC.Equals(tagName))
			{
				node.Async = System.Boolean.Parse(value_Renamed);
			}
			else if (XML_NODE_MULTISUBSCRIPTACTION.Equals(tagName))
			{
				// Plain integer taken as written; saveNode writes it back with Convert.ToString.
				node.MultiSubscriptAction = System.Int32.Parse(value_Renamed);
			}
		}
		
		/// <summary>
		/// Each field is stored as raw text. Parameter maps arrive as separate ParameterMap objects
		/// attached in endElement, not through this method.
		/// </summary>
		private void  readBindingWork(BindingWork bindingWork, System.String tagName, System.String value_Renamed)
		{
			if (XML_BINDINGWORK_HANDLER.Equals(tagName))
			{
				bindingWork.Handler = value_Renamed;
			}
			else if (XML_BINDINGWORK_WORKITEM.Equals(tagName))
			{
				bindingWork.WorkItem = value_Renamed;
			}
			else if (XML_BINDINGWORK_WORKREF.Equals(tagName))
			{
				bindingWork.WorkRef = value_Renamed;
			}
			else if (XML_BINDINGWORK_WORKDATA.Equals(tagName))
			{
				bindingWork.WorkData = value_Renamed;
			}
			else if (XML_BINDINGWORK_TITLE.Equals(tagName))
			{
				bindingWork.Title = value_Renamed;
			}
		}
		
		/// <summary>
		/// MapType and ParamType are resolved by title, the same form saveMapType and saveParamType
		/// write.
		/// </summary>
		private void  readParameterMap(ParameterMap map, System.String tagName, System.String value_Renamed)
		{
			if (XML_PARAMETERMAP_FLOWPARAM.Equals(tagName))
			{
				map.FlowParam = value_Renamed;
			}
			else if (XML_PARAMETERMAP_WORKPARAM.Equals(tagName))
			{
				map.WorkParam = value_Renamed;
			}
			else if (XML_PARAMETERMAP_MAPTYPE.Equals(tagName))
			{
				map.MapType = MapType.findByTitle(value_Renamed);
			}
			else if (XML_PARAMETERMAP_PARAMTYPE.Equals(tagName))
			{
				map.ParamType = MapParameterType.findByTitle(value_Renamed);
			}
		}
		
		/// <summary>
		/// Stratege is stored as an integer code. Known names map to fixed codes, and anything else
		/// must itself be an integer. Example: "GIVEN_USER" gives 2, while "12" gives 12 through
		/// Int32.Parse. saveStratege applies the reverse mapping, so both forms survive a load/save
		/// round trip.
		/// </summary>
		private void  readParticipant(Participant participant, System.String tagName, System.String value_Renamed)
		{
			if (XML_PARTICIPANT_MODE.Equals(tagName))
			{
				participant.Mode = ParticipantMode.findByTitle(value_Renamed);
			}
			else if (XML_PARTICIPANT_EXPRESSION.Equals(tagName))
			{
				participant.Expression = value_Renamed;
			}
			else if (XML_PARTICIPANT_TITLE.Equals(tagName))
			{
				participant.Title = value_Renamed;
			}
			else if (XML_PARTICIPANT_STRATEGE.Equals(tagName))
			{
				if ("ALL_USER".Equals(value_Renamed))
					participant.Stratege = 1;
				else if ("MANAGER_USER_IN_DEPT".Equals(value_Renamed))
					participant.Stratege = 6;
				else if ("GIVEN_ROLE_IN_DEPT".Equals(value_Renamed))
					participant.Stratege = 7;
				else if ("ALL_USRE_IN_DEPT".Equals(value_Renamed))
					participant.Stratege = 3;
				else if ("GIVEN_USER".Equals(value_Renamed))
					participant.Stratege = 2;
				else if ("MANAGER_USER_IN_DEPT_OF_GIVEN_USRE".Equals(value_Renamed))
					participant.Stratege = 8;
				else if ("GIVEN_ROLE_IN_DEPT_OF_GIVEN_USER".Equals(value_Renamed))
					participant.Stratege = 9;
				else if ("GIVEN_POST_IN_DEPT_OF_GIVEN_USER".Equals(value_Renamed))
					participant.Stratege = 10;
				else if ("ALL_USER_IN_POST".Equals(value_Renamed))
					participant.Stratege = 4;
				else if ("ALL_USER_IN_ROLE".Equals(value_Renamed))
					participant.Stratege = 5;
				else if ("SCRIPT".Equals(value_Renamed))
					participant.Stratege = 100;
				else if ("SPONSER_USER_DEPT_POST".Equals(value_Renamed))
					participant.Stratege = 11;
				else if ("GIVENUSER_SUPERDEPTPOST".Equals(value_Renamed))
					participant.Stratege = 14;
				else if ("GIVENUSER_SUPERDEPTROLE".Equals(value_Renamed))
					participant.Stratege = 13;
				else
					participant.Stratege = System.Int32.Parse(value_Renamed);
			}
		}
		
		/// <summary>
		/// Id is parsed as an integer; an Action saved with Id 0 has no Id element, so on reload Id
		/// keeps whatever value Action starts with.
		/// </summary>
		private void  readAction(Action action, System.String tagName, System.String value_Renamed)
		{
			if (XML_ACTION_ID.Equals(tagName))
			{
				action.Id = System.Int32.Parse(value_Renamed);
			}
			else if (XML_ACTION_TITLE.Equals(tagName))
			{
				action.Title = value_Renamed;
			}
			else if (XML_ACTION_DESCRIPTION.Equals(tagName))
			{
				action.Description = value_Renamed;
			}
			else if (XML_ACTION_SCRIPT.Equals(tagName))
			{
				action.Script = value_Renamed;
			}
		}
		
		/// <summary>
		/// Each event tag maps to the field of the same meaning. The SuspendWork tags feed the
		/// BeforeSuspend and AfterSuspend fields.
		/// </summary>
		private void  readNodeEvents(NodeEvents nodeEvents, System.String tagName, System.String value_Renamed)
		{
			if (XML_NODEEVENTS_AFTERCOMPLETE.Equals(tagName))
			{
				nodeEvents.AfterComplete = value_Renamed;
			}
			else if (XML_NODEEVENTS_AFTERINIT.Equals(tagName))
			{
				nodeEvents.AfterInit = value_Renamed;
			}
			else if (XML_NODEEVENTS_AFTERRESUME.Equals(tagName))
			{
				nodeEvents.AfterResume = value_Renamed;
			}
			else if (XML_NODEEVENTS_AFTERSTART.Equals(tagName))
			{
				nodeEvents.AfterStart = value_Renamed;
			}
			else if (XML_NODEEVENTS_AFTERSUSPENDWORK.Equals(tagName))
			{
				nodeEvents.AfterSuspend = value_Renamed;
			}
			else if (XML_NODEEVENTS_BEFORECOMPLETE.Equals(tagName))
			{
				nodeEvents.BeforeComplete = value_Renamed;
			}
			else if (XML_NODEEVENTS_BEFOREINIT.Equals(tagName))
			{
				nodeEvents.BeforeInit = value_Renamed;
			}
			else if (XML_NODEEVENTS_BEFORERESUME.Equals(tagName))
			{
				nodeEvents.BeforeResume = value_Renamed;
			}
			else if (XML_NODEEVENTS_BEFORESTART.Equals(tagName))
			{
				nodeEvents.BeforeStart = value_Renamed;
			}
			else if (XML_NODEEVENTS_BEFORESUSPENDWORK.Equals(tagName))
			{
				nodeEvents.BeforeSuspend = value_Renamed;
			}
		}
		
		/// <summary>
		/// Cycle and MaxCount are integers. CycleUnit and the strategy are resolved by title,
		/// matching what saveTimeEvent writes.
		/// </summary>
		private void  readTimeEvent(TimeEvent timeEvent, System.String tagName, System.String value_Renamed)
		{
			if (XML_TIMEEVENT_CYCLE.Equals(tagName))
			{
				timeEvent.Cycle = System.Int32.Parse(value_Renamed);
			}
			else if (XML_TIMEEVENT_CYCLEUNIT.Equals(tagName))
			{
				timeEvent.CycleUnit = TimeEventCycleUnit.findByTitle(value_Renamed);
			}
			else if (XML_TIMEEVENT_MAXCOUNT.Equals(tagName))
			{
				timeEvent.MaxCount = System.Int32.Parse(value_Renamed);
			}
			else if (XML_TIMEEVENT_SCRIPT.Equals(tagName))
			{
				timeEvent.Script = value_Renamed;
			}
			else if (XML_TIMEEVENT_TIMEEVENTSTRATEGE.Equals(tagName))
			{
				timeEvent.Stratege = TimeEventStrategy.findByTitle(value_Renamed);
			}
			else if (XML_TIMEEVENT_NAME.Equals(tagName))
			{
				timeEvent.Name = value_Renamed;
			}
		}
		
		/// <summary>
		/// Runs after parsing because transitions precede nodes in the document, so node names
		/// cannot be resolved while transitions are being read. A name with no matching node is
		/// resolved by Nodes.find however that method handles it; no check is made here.
		/// </summary>
		private void  fillTransitionHeadAndTailNode(Workflow workflow)
		{
			Transition[] transitions = workflow.Transitions.toArray();
			for (int i = 0, n = transitions.Length; i < n; i++)
			{
				Transition t = transitions[i];
				t.HeadNode = workflow.Nodes.find(t.HeadNodeString);
				t.TailNode = workflow.Nodes.find(t.TailNodeString);
			}
		}
		
		/// <summary>
		/// Writes the root element, then the sections in the order header, dimensions, parameters,
		/// transitions, nodes, extended data. Transitions come before nodes so that readNode can
		/// resolve InTransition and OutTransition names on reload.
		/// </summary>
		private static void  saveWorkflow(Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_WORKFLOW);
			writer.setAttribute("xmlns:jqwf", "http://www.miletra.com.cn/workflow1.0");
			writer.setAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			writer.setAttribute("xsi:schemaLocation", "http://www.miletra.com.cn/workflow1.0 jqwf.xsd ");

			// A missing Guid marks the workflow incomplete and omits the Guid element, instead of
			// writing an empty one.
			if (workflow.Guid == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.writeNode(XML_WORKFLOW_GUID, workflow.Guid);
			}

			saveWorkflowHeader(workflow, writer);
			saveDimensions(workflow, writer);
			saveParameters(workflow, writer);
			saveTransitions(workflow, writer);
			saveNodes(workflow, writer);
			saveExtendedDatas(workflow.ExtendedDatas, writer);

            // Written last so it reflects every Complete = false set by the save helpers above,
            // for example a parameter with no name.
            writer.writeNode(XML_WORKFLOW_ISCOMPLETE, System.Convert.ToString(workflow.Complete));

			writer.endNode();
		}
		
		/// <summary>
		/// Only Version and the two timestamps are always written. Null text fields are omitted,
		/// and OverTime is written only when positive, so a zero OverTime is not stored.
		/// </summary>
		private static void  saveWorkflowHeader(Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_WORKFLOWHEADER);
			if (workflow.EngineID != null)
				writer.writeNode(XML_WORKFLOWHEADER_ENGINE, workflow.EngineID);
			if (workflow.Name != null)
				writer.writeNode(XML_WORKFLOWHEADER_NAME, workflow.Name);
			if (workflow.Title != null)
				writer.writeNode(XML_WORKFLOWHEADER_TITLE, workflow.Title);
			if (workflow.Description != null)
				writer.writeNode(XML_WORKFLOWHEADER_DESCRIPTION, workflow.Description);
			writer.writeNode(XML_WORKFLOWHEADER_VERSION, System.Convert.ToString(workflow.Version));
			System.DateTime createTime = workflow.CreateTime;
			writer.writeNode(XML_WORKFLOWHEADER_CREATETIME, formatDate(ref createTime));
			System.DateTime modifyTime = workflow.ModifyTime;
			writer.writeNode(XML_WORKFLOWHEADER_MODIFYTIME, formatDate(ref modifyTime));
			if (workflow.OverTime > 0)
				writer.writeNode(XML_WORKFLOWHEADER_OVERTIME, System.Convert.ToString(workflow.OverTime));
			if (workflow.Condition != null)
				writer.writeNode(XML_WORKFLOWHEADER_CONDITION, System.Convert.ToString(workflow.Condition));
			
			writer.endNode();
		}
		
		/// <summary>
		/// Writes the array as consecutive name/value pairs. The loop stops while a full pair
		/// remains, so for a 5-element array it writes pairs (0,1) and (2,3) and skips index 4. A
		/// null array writes no ExtendedDatas element at all.
		/// </summary>
		private static void  saveExtendedDatas(System.String[] extendedDatas, XMLWriter writer)
		{
			if (extendedDatas != null)
			{
				writer.beginNode(XML_EXTENDED_DATAS);
				for (int i = 0; i + 1 < extendedDatas.Length; i += 2)
				{
					writer.beginNode(XML_EXTENDED_DATA);
					writer.writeNode(XML_EXTENDED_DATA_NAME, extendedDatas[i]);
					writer.writeNode(XML_EXTENDED_DATA_VALUE, extendedDatas[i + 1]);
					writer.endNode();
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// A null Parameters collection clears Complete and omits the Parameters element; an empty
		/// collection writes an empty element.
		/// </summary>
		private static void  saveParameters(Workflow workflow, XMLWriter writer)
		{
			Parameters parameters = workflow.Parameters;
			if (parameters == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.beginNode(XML_PARAMETERS);
				Parameter[] parray = parameters.toArray();
				for (int i = 0, n = parray.Length; i < n; i++)
				{
					Parameter p = parray[i];
					saveParameter(p, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Name and DataType are required and clear Complete when missing; the optional text fields
		/// are simply skipped when null. IsPublic is always written.
		/// </summary>
		private static void  saveParameter(Parameter parameter, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_PARAMETER);
			if (parameter.Name == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.writeNode(XML_PARAMETER_NAME, parameter.Name);
			}
			if (parameter.Title != null)
				writer.writeNode(XML_PARAMETER_TITLE, parameter.Title);
			if (parameter.Description != null)
				writer.writeNode(XML_PARAMETER_DESCRIPTION, parameter.Description);
			if (parameter.DataType == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.writeNode(XML_PARAMETER_DATATYPE, parameter.DataType.Title);
			}
			if (parameter.DefaultValue != null)
				writer.writeNode(XML_PARAMETER_DEFAULTVALUE, parameter.DefaultValue);
			writer.writeNode(XML_PARAMETER_ISPUBLIC, System.Convert.ToString(parameter.Public));
			
			writer.endNode();
		}
		
		/// <summary>
		/// Unlike the other collections, a null Dimensions is treated as empty: an empty Dimensions
		/// element is written and Complete is left alone.
		/// </summary>
		private static void  saveDimensions(Workflow workflow, XMLWriter writer)
		{
			Dimensions dimensions = workflow.Dimensions;
			if (dimensions == null)
				dimensions = new Dimensions();
			
			writer.beginNode(XML_DIMENSIONS);
			Dimension[] parray = dimensions.toArray();
			for (int i = 0, n = parray.Length; i < n; i++)
			{
				Dimension p = parray[i];
				saveDimension(p, workflow, writer);
			}
			writer.endNode();
		}
		
		private static void  saveDimension(Dimension dimension, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_DIMENSION);
			if (dimension.Name == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.writeNode(XML_DIMENSION_NAME, dimension.Name);
			}
			if (dimension.Title != null)
				writer.writeNode(XML_DIMENSION_TITLE, dimension.Title);
			if (dimension.DataType == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_DIMENSION_DATATYPE, dimension.DataType.Title);
			if (dimension.DefaultValue != null)
				writer.writeNode(XML_DIMENSION_DEFAULTVALUE, dimension.DefaultValue);
			
			writer.endNode();
		}
		
		/// <summary>
		/// A null Transitions collection clears Complete and skips the section; each transition is
		/// written by saveTransition.
		/// </summary>
		private static void  saveTransitions(Workflow workflow, XMLWriter writer)
		{
			Transitions transitions = workflow.Transitions;
			if (transitions == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.beginNode(XML_TRANSITIONS);
				Transition[] tarray = transitions.toArray();
				for (int i = 0, n = tarray.Length; i < n; i++)
				{
					Transition t = tarray[i];
					saveTransition(t, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Head and tail are written as node names taken from the resolved HeadNode and TailNode,
		/// not from the stored name strings. A transition whose node reference is missing therefore
		/// clears Complete and loses that element.
		/// </summary>
		private static void  saveTransition(Transition t, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_TRANSITION);
			if (t.Name == null)
			{
				workflow.Complete = false;
			}
			else
				writer.writeNode(XML_TRANSITION_NAME, t.Name);
			if (t.Title != null)
				writer.writeNode(XML_TRANSITION_TITLE, t.Title);
			if (t.Description != null)
				writer.writeNode(XML_TRANSITION_DESCRIPTION, t.Description);
			if (t.HeadNode == null || t.HeadNode.Name == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_TRANSITION_HEADNODE, t.HeadNode.Name);
			if (t.TailNode == null || t.TailNode.Name == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_TRANSITION_TAILNODE, t.TailNode.Name);
			// A null condition is replaced by "" on the transition itself, not only in the output,
			// so Script is always written.
			if (t.Condition == null)
				t.Condition = "";
			writer.writeContentNode(XML_TRANSITION_SCRIPT, t.Condition);
			if (t.Start != null)
				writer.writeNode(XML_TRANSITION_STARTPOINT, t.Start.x + "," + t.Start.y);
			if (t.End != null)
				writer.writeNode(XML_TRANSITION_ENDPOINT, t.End.x + "," + t.End.y);
			
			// Bend points are written as nested Point elements with separate X and Y children,
			// unlike StartPoint and EndPoint, which use the single "x,y" text form.
			Points points = t.Points;
			if (points == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_TRANSITION_POINTS);
				Point[] parray = points.toArray();
				for (int i = 0, n = parray.Length; i < n; i++)
				{
					Point p = parray[i];
					
					writer.beginNode(XML_POINT);
					writer.writeNode(XML_POINT_X, System.Convert.ToString(p.x));
					writer.writeNode(XML_POINT_Y, System.Convert.ToString(p.y));
					writer.endNode();
				}
				writer.endNode();
			}
			writer.endNode();
		}
		
		/// <summary>
		/// A null Nodes collection clears Complete and skips the section; each node is written by
		/// saveNode.
		/// </summary>
		private static void  saveNodes(Workflow workflow, XMLWriter writer)
		{
			Nodes nodes = workflow.Nodes;
			if (nodes == null)
			{
				workflow.Complete = false;
			}
			else
			{
				writer.beginNode(XML_NODES);
				Node[] narray = nodes.toArray();
				for (int i = 0, n = narray.Length; i < n; i++)
				{
					Node node = narray[i];
					saveNode(node, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Writes the NodeStyle block first, then identity fields, type settings, in/out transition
		/// names, bindings, participants, actions, events, timers and flags. Extended data comes
		/// last.
		/// </summary>
		private static void  saveNode(Node node, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_NODE);
			
			writer.beginNode(XML_NODE_NODESTYLE);
			writer.writeNode(XML_NODESTYLE_LEFT, System.Convert.ToString(node.Left));
			writer.writeNode(XML_NODESTYLE_TOP, System.Convert.ToString(node.Top));
			writer.writeNode(XML_NODESTYLE_WIDTH, System.Convert.ToString(node.Width));
			writer.writeNode(XML_NODESTYLE_HEIGHT, System.Convert.ToString(node.Height));
			writer.writeNode(XML_NODESTYLE_COLOR, System.Convert.ToString(node.Color));
			writer.endNode();
			
			// A null name clears Complete, yet the Name element is still written with the null
			// value rather than omitted.
			if (node.Name == null)
				workflow.Complete = false;
			writer.writeNode(XML_NODE_NAME, node.Name);
			
			if (node.Title != null)
				writer.writeNode(XML_NODE_TITLE, node.Title);
			if (node.Description != null)
				writer.writeNode(XML_NODE_DESCRIPTION, node.Description);
			
			saveNodeType(node, workflow, writer);
			saveAggregationType(node, workflow, writer);
			saveRadiationType(node, workflow, writer);
			saveInTransitions(node, workflow, writer);
			saveOutTransitions(node, workflow, writer);
			saveBindingWorks(node, workflow, writer);
			saveParticipants(node, workflow, writer);
			saveActions(node, workflow, writer);
			saveNodeEvents(node, workflow, writer);
			saveTimeEvents(node, workflow, writer);
			writer.writeNode(XML_NODE_ALLOWSENDBACK, System.Convert.ToString(node.allowSendback()));
			writer.writeNode(XML_NODE_ALLOWRETRIEVE, System.Convert.ToString(node.allowRetrieve()));
			writer.writeNode(XML_NODE_NEWVERSION, System.Convert.ToString(node.newVersion()));
			writer.writeNode(XML_NODE_ALLOWFREEFLOW, System.Convert.ToString(node.allowFreeFlow()));
			writer.writeNode(XML_NODE_ISASYNC, System.Convert.ToString(node.Async));
			writer.writeNode(XML_NODE_MULTISUBSCRIPTACTION, System.Convert.ToString(node.MultiSubscriptAction));
			
			saveExtendedDatas(node.ExtendedDatas, writer);
			
			writer.endNode();
		}
		
		private static void  saveNodeType(Node node, Workflow workflow, XMLWriter writer)
		{
			if (node.NodeType == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_NODE_NODETYPE, node.NodeType.Title);
			}
		}
		
		/// <summary>
		/// A missing aggregation mode defaults to OR and is stored back on the node, so saving
		/// changes the model as well as the output.
		/// </summary>
		private static void  saveAggregationType(Node node, Workflow workflow, XMLWriter writer)
		{
			if (node.AggregationMode == null)
				node.AggregationMode = NodeAggregationType.OR;
			
			writer.writeNode(XML_NODE_AGGREGATIONTYPE, node.AggregationMode.Title);
		}
		
		/// <summary>
		/// Same defaulting as the aggregation mode: a null radiation mode becomes OR on the node
		/// before it is written.
		/// </summary>
		private static void  saveRadiationType(Node node, Workflow workflow, XMLWriter writer)
		{
			if (node.RadiationMode == null)
				node.RadiationMode = NodeRadiationType.OR;
			
			writer.writeNode(XML_NODE_RADIATIONTYPE, node.RadiationMode.Title);
		}
		
		/// <summary>
		/// Only transition names are written; on load, readNode looks each name up again in
		/// workflow.Transitions.
		/// </summary>
		private static void  saveInTransitions(Node node, Workflow workflow, XMLWriter writer)
		{
			Transitions transitions = node.InTransitions;
			if (transitions == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_INTRANSITIONS);
				Transition[] tarray = transitions.toArray();
				for (int i = 0, n = tarray.Length; i < n; i++)
				{
					Transition t = tarray[i];
					saveInTransition(t, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Writes the transition's Name as is, with no null check.
		/// </summary>
		private static void  saveInTransition(Transition t, Workflow workflow, XMLWriter writer)
		{
			writer.writeNode(XML_NODE_INTRANSITION, t.Name);
		}
		
		private static void  saveOutTransitions(Node node, Workflow workflow, XMLWriter writer)
		{
			Transitions transitions = node.OutTransitions;
			if (transitions == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_OUTTRANSITIONS);
				Transition[] tarray = transitions.toArray();
				for (int i = 0, n = tarray.Length; i < n; i++)
				{
					Transition t = tarray[i];
					saveOutTransition(t, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		private static void  saveOutTransition(Transition t, Workflow workflow, XMLWriter writer)
		{
			writer.writeNode(XML_NODE_OUTTRANSITION, t.Name);
		}
		
		/// <summary>
		/// A null BindingWorks collection clears Complete; otherwise every binding is written
		/// through saveBindingWork.
		/// </summary>
		private static void  saveBindingWorks(Node node, Workflow workflow, XMLWriter writer)
		{
			BindingWorks bindingWorks = node.BindingWorks;
			if (bindingWorks == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_BINDINGWORKS);
				BindingWork[] bwarray = bindingWorks.toArray();
				for (int i = 0, n = bwarray.Length; i < n; i++)
				{
					BindingWork bw = bwarray[i];
					saveBindingWork(bw, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// ParameterMaps are written between WorkItem and WorkRef; endElement attaches maps to the
		/// binding on the stack, so their position among the leaves does not matter on load.
		/// </summary>
		private static void  saveBindingWork(BindingWork bindingWork, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_BINDINGWORK);
			if (bindingWork.Handler != null)
				writer.writeNode(XML_BINDINGWORK_HANDLER, bindingWork.Handler);
			if (bindingWork.Title != null)
				writer.writeNode(XML_BINDINGWORK_TITLE, bindingWork.Title);
			if (bindingWork.WorkItem != null)
				writer.writeNode(XML_BINDINGWORK_WORKITEM, bindingWork.WorkItem);
			saveParameterMaps(bindingWork, workflow, writer);
			if (bindingWork.WorkRef != null)
				writer.writeNode(XML_BINDINGWORK_WORKREF, bindingWork.WorkRef);
			if (bindingWork.WorkData != null)
				writer.writeNode(XML_BINDINGWORK_WORKDATA, bindingWork.WorkData);
			
			writer.endNode();
		}
		
		private static void  saveParameterMaps(BindingWork bindingWork, Workflow workflow, XMLWriter writer)
		{
			ParameterMaps maps = bindingWork.ParameterMaps;
			if (maps == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_BINDINGWORK_PARAMETERMAPS);
				ParameterMap[] parray = maps.toArray();
				for (int i = 0, n = parray.Length; i < n; i++)
				{
					ParameterMap p = parray[i];
					saveParameterMap(p, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// FlowParam and WorkParam are required. Each missing one clears Complete, and the element
		/// is left out.
		/// </summary>
		private static void  saveParameterMap(ParameterMap pm, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_PARAMETERMAP);
			if (pm.FlowParam == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_PARAMETERMAP_FLOWPARAM, pm.FlowParam);
			if (pm.WorkParam == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_PARAMETERMAP_WORKPARAM, pm.WorkParam);
			saveParamType(pm, workflow, writer);
			saveMapType(pm, workflow, writer);
			
			writer.endNode();
		}
		
		private static void  saveParamType(ParameterMap pm, Workflow workflow, XMLWriter writer)
		{
			if (pm.ParamType == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_PARAMETERMAP_PARAMTYPE, pm.ParamType.Title);
			}
		}
		
		private static void  saveMapType(ParameterMap pm, Workflow workflow, XMLWriter writer)
		{
			if (pm.MapType == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_PARAMETERMAP_MAPTYPE, pm.MapType.Title);
			}
		}
		
		private static void  saveParticipants(Node node, Workflow workflow, XMLWriter writer)
		{
			Participants participants = node.Participants;
			if (participants == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_PARTICIPANTS);
				Participant[] parray = participants.toArray();
				for (int i = 0, n = parray.Length; i < n; i++)
				{
					Participant p = parray[i];
					saveParticipant(p, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Mode and Stratege are required and clear Complete when missing. Expression goes through
		/// writeContentNode, the same call used for scripts, rather than writeNode.
		/// </summary>
		private static void  saveParticipant(Participant p, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_PARTICIPANT);
			saveMode(p, workflow, writer);
			saveStratege(p, workflow, writer);
			if (p.Title != null)
				writer.writeNode(XML_PARTICIPANT_TITLE, p.Title);
			
			if (p.Expression != null)
				writer.writeContentNode(XML_PARTICIPANT_EXPRESSION, p.Expression);
			
			writer.endNode();
		}
		
		private static void  saveMode(Participant p, Workflow workflow, XMLWriter writer)
		{
			if (p.Mode == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_PARTICIPANT_MODE, p.Mode.Title);
			}
		}
		
		/// <summary>
		/// Stratege 0 counts as unset: it clears Complete and writes no Stratege element. Codes
		/// without a name fall to the default branch and are written as digits, which
		/// readParticipant parses back through Int32.Parse.
		/// </summary>
		private static void  saveStratege(Participant p, Workflow workflow, XMLWriter writer)
		{
			if (p.Stratege == 0)
				workflow.Complete = false;
			else
			{
				System.String s = null;
				switch (p.Stratege)
				{
					case 1: 
						s = "ALL_USER";
						break;
					
					case 6: 
						s = "MANAGER_USER_IN_DEPT";
						break;
					
					case 7: 
						s = "GIVEN_ROLE_IN_DEPT";
						break;
					
					case 3: 
						s = "ALL_USRE_IN_DEPT";
						break;
					
					case 2: 
						s = "GIVEN_USER";
						break;
					
					case 8: 
						s = "MANAGER_USER_IN_DEPT_OF_GIVEN_USRE";
						break;
					
					case 10: 
						s = "GIVEN_POST_IN_DEPT_OF_GIVEN_USER";
						break;
					
					case 9: 
						s = "GIVEN_ROLE_IN_DEPT_OF_GIVEN_USER";
						break;
					
					case 4: 
						s = "ALL_USER_IN_POST";
						break;
					
					case 5: 
						s = "ALL_USER_IN_ROLE";
						break;
					
					case 100: 
						s = "SCRIPT";
						break;
					
					case 11: 
						s = "SPONSER_USER_DEPT_POST";
						break;
					
					case 14: 
						s = "GIVENUSER_SUPERDEPTPOST";
						break;
					
					case 13: 
						s = "GIVENUSER_SUPERDEPTROLE";
						break;
					
					default: 
                        s = p.Stratege.ToString();
						break;
				}
				writer.writeNode(XML_PARTICIPANT_STRATEGE, s);
			}
		}
		
		private static void  saveActions(Node node, Workflow workflow, XMLWriter writer)
		{
			Actions actions = node.Actions;
			if (actions == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_ACTIONS);
				Action[] aarray = actions.toArray();
				for (int i = 0, n = aarray.Length; i < n; i++)
				{
					Action a = aarray[i];
					saveAction(a, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// An Action with Id 0 clears Complete and is written as an empty Action element; its
		/// title, description and script are dropped as well.
		/// </summary>
		private static void  saveAction(Action a, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_ACTION);
			if (a.Id == 0)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_ACTION_ID, System.Convert.ToString(a.Id));
				if (a.Title != null)
					writer.writeNode(XML_ACTION_TITLE, a.Title);
				if (a.Description != null)
					writer.writeNode(XML_ACTION_DESCRIPTION, a.Description);
				if (a.Script != null)
					writer.writeContentNode(XML_ACTION_SCRIPT, a.Script);
			}
			writer.endNode();
		}
		
		/// <summary>
		/// NodeEvents is required: a null one clears Complete. Otherwise each non-null event script
		/// is written and null ones are skipped.
		/// </summary>
		private static void  saveNodeEvents(Node node, Workflow workflow, XMLWriter writer)
		{
			NodeEvents nodeEvents = node.NodeEvents;
			if (nodeEvents == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_NODEEVENTS);
				if (nodeEvents.BeforeInit != null)
					writer.writeNode(XML_NODEEVENTS_BEFOREINIT, nodeEvents.BeforeInit);
				if (nodeEvents.AfterInit != null)
					writer.writeNode(XML_NODEEVENTS_AFTERINIT, nodeEvents.AfterInit);
				if (nodeEvents.BeforeStart != null)
					writer.writeNode(XML_NODEEVENTS_BEFORESTART, nodeEvents.BeforeStart);
				if (nodeEvents.AfterStart != null)
					writer.writeNode(XML_NODEEVENTS_AFTERSTART, nodeEvents.AfterStart);
				if (nodeEvents.BeforeSuspend != null)
					writer.writeNode(XML_NODEEVENTS_BEFORESUSPENDWORK, nodeEvents.BeforeSuspend);
				if (nodeEvents.AfterSuspend != null)
					writer.writeNode(XML_NODEEVENTS_AFTERSUSPENDWORK, nodeEvents.AfterSuspend);
				if (nodeEvents.BeforeResume != null)
					writer.writeNode(XML_NODEEVENTS_BEFORERESUME, nodeEvents.BeforeResume);
				if (nodeEvents.AfterResume != null)
					writer.writeNode(XML_NODEEVENTS_AFTERRESUME, nodeEvents.AfterResume);
				if (nodeEvents.BeforeComplete != null)
					writer.writeNode(XML_NODEEVENTS_BEFORECOMPLETE, nodeEvents.BeforeComplete);
				if (nodeEvents.AfterComplete != null)
					writer.writeNode(XML_NODEEVENTS_AFTERCOMPLETE, nodeEvents.AfterComplete);
				writer.endNode();
			}
		}
		
		/// <summary>
		/// A null TimeEvents collection clears Complete and skips the section; each timer is
		/// written by saveTimeEvent.
		/// </summary>
		private static void  saveTimeEvents(Node node, Workflow workflow, XMLWriter writer)
		{
			TimeEvents timeEvents = node.TimeEvents;
			if (timeEvents == null)
				workflow.Complete = false;
			else
			{
				writer.beginNode(XML_NODE_TIMEEVENTS);
				TimeEvent[] eventarr = timeEvents.toArray();
				for (int i = 0, n = eventarr.Length; i < n; i++)
				{
					TimeEvent t = eventarr[i];
					saveTimeEvent(t, workflow, writer);
				}
				writer.endNode();
			}
		}
		
		/// <summary>
		/// Name, strategy, cycle unit and script are required and clear Complete when missing.
		/// Cycle and MaxCount are always written as numbers, zero included.
		/// </summary>
		private static void  saveTimeEvent(TimeEvent t, Workflow workflow, XMLWriter writer)
		{
			writer.beginNode(XML_TIMEEVENT);
			if (t.Name == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_TIMEEVENT_NAME, t.Name);
			saveStratege(t, workflow, writer);
			writer.writeNode(XML_TIMEEVENT_CYCLE, System.Convert.ToString(t.Cycle));
			saveCycleUnit(t, workflow, writer);
			writer.writeNode(XML_TIMEEVENT_MAXCOUNT, System.Convert.ToString(t.MaxCount));
			if (t.Script == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_TIMEEVENT_SCRIPT, t.Script);
			}

			writer.endNode();
		}
		
		/// <summary>
		/// Overload for time events: writes the strategy's Title, the form readTimeEvent looks up
		/// with TimeEventStrategy.findByTitle.
		/// </summary>
		private static void  saveStratege(TimeEvent t, Workflow workflow, XMLWriter writer)
		{
			if (t.Stratege == null)
				workflow.Complete = false;
			else
			{
				writer.writeNode(XML_TIMEEVENT_TIMEEVENTSTRATEGE, t.Stratege.Title);
			}
		}
		
		private static void  saveCycleUnit(TimeEvent t, Workflow workflow, XMLWriter writer)
		{
			if (t.CycleUnit == null)
				workflow.Complete = false;
			else
				writer.writeNode(XML_TIMEEVENT_CYCLEUNIT, t.CycleUnit.Title);
		}

		/// <summary>
		/// The lock on the class type lets only one thread at a time run a conversion through
		/// DateTimeHelper. parseDate takes the same lock, so formatting and parsing also exclude
		/// each other. The ref parameter is only read.
		/// </summary>
		private static String formatDate(ref DateTime date)
		{
			lock (typeof(WorkflowLoader))
			{
				return DateTimeHelper.ToString(date);
			}
		}

        private static DateTime parseDate(String date)
		{
			lock (typeof(WorkflowLoader))
			{
				return DateTimeHelper.Parse(date);
			}
		}
		
		/// <summary>
		/// Builds an XMLWriter over the caller's stream using CHARSET, writes the whole workflow
		/// and flushes. XML errors surface as WorkflowException. Saving can change the workflow: it
		/// resets Complete and fills in defaults such as an empty transition condition.
		/// </summary>
		public static void  save(Workflow workflow, Stream os)
		{
			try
			{
				XMLWriter writer = new XMLWriter(os,CHARSET);
				saveWorkflow(workflow, writer);
				writer.flush();
			}
			catch (XMLException e)
			{
				throw new WorkflowException(e);
			}
		}
		
		/// <summary>
		/// Sets Complete to true first, so the value stays true unless the document's Completed
		/// element says otherwise. It then parses the stream with a new loader and resolves
		/// transition endpoints. Any exception, including Parse failures on bad field text, is
		/// rethrown as WorkflowException. The workflow passed in is filled in place and is not
		/// cleared beforehand.
		/// </summary>
		public static void  load(Workflow workflow, Stream is_Renamed)
		{
			try
			{
				workflow.Complete = true;
				XmlSAXDocumentManager manager = XmlSAXDocumentManager.NewInstance();
				// Parsing uses a clone of the fresh manager instance rather than the instance
				// itself.
				XmlSAXDocumentManager temporaryManager = XmlSAXDocumentManager.CloneInstance(manager);
				WorkflowLoader loader = new WorkflowLoader(workflow);
				temporaryManager.parse(new XmlSourceSupport(is_Renamed), loader);
				loader.fillTransitionHeadAndTailNode(workflow);
			}
			catch (System.Exception e)
			{
				throw new WorkflowException(e);
			}
		}

		/// <summary>
		/// Round-trip harness: loads a workflow from a fixed file, clones it and saves the clone to
		/// another file, which allows the written XML to be compared with the input.
		/// </summary>
		[System.STAThread]
		public static void  Main(System.String[] args)
		{
			Workflow workflow = new Workflow(null);
			load(workflow, new System.IO.FileStream(@"C:\workflow.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read));
			System.Object tmpObject;
			tmpObject = workflow.Clone();
			Workflow tmp = (Workflow) tmpObject;
			save(tmp, new System.IO.FileStream(@"C:\temp1.xml", System.IO.FileMode.Create));
		}
	}
}
