/// <summary>
/// Maps skill_id, xml_id and param to strings, and auto_flag, seal_flag and select_flag to
/// integers, through column-name attributes.
/// </summary>
public class GimmickSkillData
{
    [SQLiteTool.SQLColumnName("skill_id")]
    public string SkillId;
    [SQLiteTool.SQLColumnName("xml_id")]
    public string XmlId;
    [SQLiteTool.SQLColumnName("param")]
    public string Params;
    [SQLiteTool.SQLColumnName("auto_flag")]
    public int AutoType;
    [SQLiteTool.SQLColumnName("seal_flag")]
    public int Seal;
    [SQLiteTool.SQLColumnName("select_flag")]
    public int SelectFlag;
}
