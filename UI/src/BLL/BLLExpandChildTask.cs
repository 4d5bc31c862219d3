/*
 * Expands a parent task row in the task list by fetching its child tasks from the server and
 * inserting a tinted header row plus one tinted row per child directly below it. If the request
 * throws, the server is flagged unusable and nothing is inserted. The response holds '*'-separated
 * child records, and each record holds '|'-separated fields.
 */
namespace UI.BLL
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using Lib;
    using Mod;

	public class BLLExpandChildTask
	{
		public static void Go(ListViewItem lvi)
		{
			// The sorter is cleared first; otherwise each insert could re-sort the list and move
			// the new rows away from their parent.
			FormPool.TaskManage.lvNF.ListViewItemSorter = null;

            string childTaskPostData = "key=YOUR_API_KEY&CustomerID=" + MySession.CustomerID +
                                       "&QQNumber=" + MySession.QQNumber + "&LoginPassword=" +
                                       Uri.EscapeDataString(MySession.LoginPassword) + "&TaskConfigID=" + lvi.SubItems[1].Text;

			string response = null;
			Server server = BLLGetServer.Get();
			try
			{
				response = Http.Post(server.Host + "ashxs/GetChildTaskInfoV1.ashx", ref childTaskPostData);
			}
			catch (Exception)
			{
				// The server is flagged unusable before returning, so a failed fetch leaves the
				// list untouched.
				server.CanUse = false;
				MessageBox.Show("展开详细信息失败，请检查网络连接");
				return;
			}

            ListViewItem headerItem = new ListViewItem(new[] { "", "编号", "被接时间", "完成时间", "任务状态", "详情" })
                {
                    BackColor = Color.FromArgb(202, 228, 255)
                };

		    // The header takes the slot right after the parent, so child rows start at offset 2,
		    // which is why i starts there.
		    FormPool.TaskManage.lvNF.Items.Insert(lvi.Index + 1, headerItem);
            int i = 2;
			if (response.Length > 0)
			{
				// Each record reads id|status|begin|end|reason. For example, '7|4|t1|t2|busy'
				// becomes a row with id 7, the status text 处理失败 and 'busy' in the last column.
				string[] strArrayChildTask = response.Split(new[] { '*' });

				foreach (string strChildTask in strArrayChildTask)
				{
					string[] strArrayChildTaskInfo = strChildTask.Split(new[] { '|' });
					string taskStatus = "";
					string reason = "";
					// Status codes other than 1, 2, 3, 4 and 6 leave the status column blank. Only
					// code 4 reads the fifth field, as the reason.
					switch (strArrayChildTaskInfo[1])
					{
						case "1":
							taskStatus = "等待处理";
							break;

						case "2":
							taskStatus = "正在处理";
							break;

						case "3":
							taskStatus = "处理完成";
							break;

						case "4":
							taskStatus = "处理失败";
							reason = strArrayChildTaskInfo[4];
							break;

						case "6":
							taskStatus = "退回";
							break;
					}
					string beginTime = strArrayChildTaskInfo[2];
					if (beginTime.Length > 0)
					{
						// Blank times stay blank. Parsed times drop zero padding, so 08:05:03
						// shows as 8:5:3.
						beginTime = DateTime.Parse(beginTime).ToString("M-d H:m:s");
					}
					string endTime = strArrayChildTaskInfo[3];
					if (endTime.Length > 0)
					{
						endTime = DateTime.Parse(endTime).ToString("M-d H:m:s");
					}
					ListViewItem childTaskListViewItem = new ListViewItem(new[] { "", strArrayChildTaskInfo[0], beginTime, endTime, taskStatus, reason })
						{
							BackColor = Color.FromArgb(202, 228, 255)
						};
					// The parent's index does not change because rows are only added after it, so
					// i moves one slot down for each child.
					FormPool.TaskManage.lvNF.Items.Insert(lvi.Index + i, childTaskListViewItem);
					i++;
				}
			}
		}
	}
}
