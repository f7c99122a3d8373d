using System.Xml.Serialization;

namespace MD_CD_PST_Rename
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public partial class Product {
	    
	    [System.Xml.Serialization.XmlAttributeAttribute()]
	    public string Name { get; set; }
	    
	    [System.Xml.Serialization.XmlTextAttribute()]
	    public int Value { get; set; }
	}
}
