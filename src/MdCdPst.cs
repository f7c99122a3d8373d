using System.Xml.Serialization;

namespace MD_CD_PST_Rename
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false, ElementName="MD_CD_PST")]
	public partial class MdCdPst {
		
		[System.Xml.Serialization.XmlElementAttribute("MD", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public MdCdPstData MachCtrlDataPackage { get; set; }
	}
}
