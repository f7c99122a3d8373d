using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public class CcDef
    {
        #region Formatted Constants

        private const string StrTypeNameMill = "MILL";
        private const string StrTypeNameRouter = "ROUTER";
        private const string StrTypeNameLathe = "LATHE";
        private const string StrTypeNameWire = "WIRE";
        private const string StrTypeNameMillTurn = "MILL-TURN";
        private const string StrTypeNameUnknown = "?UNKNOWN?";
        #endregion Formatted Constants

        public CcDef()
        {
            this.ControlDefFileNameListXml = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "~CD_LIST.xml");
        }

        public string ControlDefFileNameListXml
        {
            get;
            private set;
        }

        //Control Def TYPE
        [XmlElement(ElementName = "CD_Type")]
        public string CdTypeName
        {
            get
            {
                string val;
                switch (this.CdType)
                {
                    case CtrlDef.CTRLMILL:
                        val = StrTypeNameMill;
                        break;

                    case CtrlDef.CTRLMILLROUTER:
                        val = StrTypeNameRouter;
                        break;

                    case CtrlDef.CTRLLATHE:
                        val = StrTypeNameLathe;
                        break;

                    case CtrlDef.CTRLWIRE:
                        val = StrTypeNameWire;
                        break;

                    case CtrlDef.CTRLMILLTURN:
                        val = StrTypeNameMillTurn;
                        break;

                    default:
                        val = StrTypeNameUnknown;
                        break;
                }
                return val;
            }
        }
        
        //The control type code  - for sorting
        [XmlIgnore]
        public int CdType{ get; set; }

        //Post Name for output
        [XmlElement(ElementName = "PostProcessor")]
        public string PstName { get; set; }

        //Full path to CTL Control Def
        [XmlElement(ElementName = "ControlFile")]
        public string ControlFilename { get; set; }
        
        //Setting when loading a file
        [XmlElement(ElementName = "Loaded")]
        public bool IsLoaded {get;set;}

        [XmlIgnore]
        public string CdTypeNameTranslated
        {
            get
            {
                string nameType;
                switch (this.CdType)
                {
                    case CtrlDef.CTRLMILL: nameType =Properties.Resources.IdsCtrlTypeMill; break;
                    case CtrlDef.CTRLMILLROUTER: nameType = Properties.Resources.IdsCtrlTypeRouter; break;
                    case CtrlDef.CTRLLATHE: nameType = Properties.Resources.IdsCtrlTypeLathe; break;
                    case CtrlDef.CTRLWIRE: nameType = Properties.Resources.IdsCtrlTypeWire; break;
                    case CtrlDef.CTRLMILLTURN: nameType = Properties.Resources.IdsCtrlTypeMillTurn; break;
                    default: nameType = Properties.Resources.IdsCtrlTypeUnknown; break;
                }
                return nameType;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "CD_PST")]
    public class CdPst
    {
        [System.Xml.Serialization.XmlElementAttribute("Control", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CdPstData CtrlDataPackage
        {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CdPstData
    {
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ControlFile
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("CD", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public ControlDefinition[] CDs
        {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ControlDefinition
    {
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long EntityFilePos
        {
            get ;
            set ;
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long EntId
        {
            get; 
            set; 
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long EntCount
        {
            get; 
            set; 
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public Product CtrlType
        {
            get; 
            set; 
        }

        [System.Xml.Serialization.XmlElementAttribute("PST", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileData Pst
        {
            get; 
            set; 
        }
    }

}
