/*
 * Registers each CmdParam id under the switch name that Parse matches. The /maxparallel switch
 * fills the BatchSize slot.
 */
namespace DatabaseDeploy;

internal class CmdLine : Mimerex.CmdLine
{
	public CmdLine() : base()
	{
		AddParam("conn", (int)CmdParam.Conn);
		AddParam("langid", (int)CmdParam.LangId);
		AddParam("collation", (int)CmdParam.Collation);
		AddParam("alllangs", (int)CmdParam.AllLangs);
		AddParam("generatemodels", (int)CmdParam.GenerateModels);
		AddParam("multitenant", (int)CmdParam.Multitenant);
		AddParam("maxparallel", (int)CmdParam.BatchSize);
	}
}
