using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.server.etl.miletra.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TaskLog {
        
        private string controlFlowGuidField;
        
        private string dataFlowNameField;
        
        private long finishTimeField;
        
        private bool finishTimeFieldSpecified;
        
        private string guidField;
        
        private ProcessLog[] listField;
        
        private int resultField;
        
        private bool resultFieldSpecified;
        
        private long startTimeField;
        
        private bool startTimeFieldSpecified;
        
        private string taskGuidField;
        
        private string taskNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string controlFlowGuid {
            get {
                return this.controlFlowGuidField;
            }
            set {
                this.controlFlowGuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string dataFlowName {
            get {
                return this.dataFlowNameField;
            }
            set {
                this.dataFlowNameField = value;
            }
        }
        
        public long finishTime {
            get {
                return this.finishTimeField;
            }
            set {
                this.finishTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool finishTimeSpecified {
            get {
                return this.finishTimeFieldSpecified;
            }
            set {
                this.finishTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ProcessLog[] list {
            get {
                return this.listField;
            }
            set {
                this.listField = value;
            }
        }
        
        public int result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool resultSpecified {
            get {
                return this.resultFieldSpecified;
            }
            set {
                this.resultFieldSpecified = value;
            }
        }
        
        public long startTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified {
            get {
                return this.startTimeFieldSpecified;
            }
            set {
                this.startTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string taskGuid {
            get {
                return this.taskGuidField;
            }
            set {
                this.taskGuidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string taskName {
            get {
                return this.taskNameField;
            }
            set {
                this.taskNameField = value;
            }
        }
    }
}
