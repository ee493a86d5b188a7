/// <summary>
/// Three string fields, each tagged with the SQL column name it maps to.
/// </summary>
public class AnimaSkillData
{
    [SQLiteTool.SQLColumnName("skill_id")]
    public string SkillId;
    [SQLiteTool.SQLColumnName("xml_id")]
    public string XmlId;
    [SQLiteTool.SQLColumnName("param")]
    public string Params;   
}
