/*
 * Refreshes the configuration columns of the focused task row from the server and, when that row
 * carries image index 1, rebuilds its child rows. A focused row with a blank first column is first
 * mapped through GetFatherTaskItem, and the posted TaskConfigID comes from the row it returns.
 */
namespace UI.BLL
{
	using System;
	using System.Windows.Forms;
    using Lib;
    using Mod;

	public class BLLUpdateTaskConfig
	{
		public static void Go()
		{
			int index = FormPool.TaskManage.lvNF.FocusedItem.Index;
			// Header and child rows inserted by BLLExpandChildTask have an empty first column, so
			// a blank value here means the focus is on one of them.
			if (FormPool.TaskManage.lvNF.Items[index].SubItems[0].Text.Trim() == "")
			{
				index = FormPool.TaskManage.GetFatherTaskItem(index);
			}

		    string taskConfigIDPostData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID +
                                      "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" +
                                      Uri.EscapeDataString(MySession.LoginPassword) + "&TaskConfigID=" + FormPool.TaskManage.lvNF.Items[index].SubItems[1].Text;

			string response;
            Server server = BLLGetServer.Get();
			try
			{
				response = Http.Post(server.Host + "ashxs/RefreshTaskConfig.ashx", ref taskConfigIDPostData);
			}
			catch (Exception)
			{
				// On failure the server is flagged unusable and the row keeps its old values.
				server.CanUse = false;
				MessageBox.Show("出现错误，请稍后再试");
				return;
			}
            
			if (response.Length>0)
			{
				// The first six '|'-separated fields map in order onto columns 5 to 10, e.g. field
				// 0 to column 5 and field 5 to column 10.
				string[] strArrayTaskConfigInfo = response.Split(new[] { '|' });
				FormPool.TaskManage.lvNF.Items[index].SubItems[5].Text = strArrayTaskConfigInfo[0];
				FormPool.TaskManage.lvNF.Items[index].SubItems[6].Text = strArrayTaskConfigInfo[1];
				FormPool.TaskManage.lvNF.Items[index].SubItems[7].Text = strArrayTaskConfigInfo[2];
				FormPool.TaskManage.lvNF.Items[index].SubItems[8].Text = strArrayTaskConfigInfo[3];
				FormPool.TaskManage.lvNF.Items[index].SubItems[9].Text = strArrayTaskConfigInfo[4];
				FormPool.TaskManage.lvNF.Items[index].SubItems[10].Text = strArrayTaskConfigInfo[5];
				// For a row with image index 1, the current child rows are passed to WindChildTask
				// and then fetched again, so the child list reflects the refreshed configuration.
				if (FormPool.TaskManage.lvNF.Items[index].ImageIndex == 1)
				{
					FormPool.TaskManage.WindChildTask(FormPool.TaskManage.lvNF.Items[index]);
					BLLExpandChildTask.Go(FormPool.TaskManage.lvNF.Items[index]);
				}
			}
		}
	}
}
