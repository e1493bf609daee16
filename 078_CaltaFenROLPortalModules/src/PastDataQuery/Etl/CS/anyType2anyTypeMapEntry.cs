using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://service.etl.miletra.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class anyType2anyTypeMapEntry {
        
        private object keyField;
        
        private object valueField;
        
        public object key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public object value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
