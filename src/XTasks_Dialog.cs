using System;
using System.Linq;

/// <summary>
/// Класс описывающий диалоговое окно Tasks_Dialog
/// </summary>
public class XTasks_Dialog
{
    /// <summary>
    /// (string) получение текста "Type" 
    /// </summary>
    public string Type { get { return (string)Language.listId["id2579"]; } }
    /// <summary>
    /// (string) получение текста "Task is done." 
    /// </summary>
    public string TaskIsDone { get { return (string)Language.listId["id2584"]; } }
    /// <summary>
    /// (string) получение текста "Regular" 
    /// </summary>
    public string Tab_Regular { get { return (string)Language.listId["id1150"]; } }
    /// <summary>
    /// (string) получение текста "Performed" 
    /// </summary>
    public string Performed { get { return (string)Language.listId["id1152"]; } }
    /// <summary>
    /// (string) получение текста "Time left till update task list" 
    /// </summary>
    public string TimeLeftTillUpdateTaskList { get { return (string)Language.listId["id1151"]; } }
    /// <summary>
    /// (string) получение текста "No available tasks." 
    /// </summary>
    public string NoAvailableTasks { get { return (string)Language.listId["id2087"]; } }
    /// <summary>
    /// (string) получение текста "Alliance" 
    /// </summary>
    public string Tab_Alliance { get { return (string)Language.listId["id1149"]; } }
    /// <summary>
    /// (string) получение текста "Time" 
    /// </summary>
    public string Time { get { return (string)Language.listId["id2580"]; } }
    /// <summary>
    /// (string) получение текста "To perform this task you have to buy VIP-status" 
    /// </summary>
    public string ToPerformThisTaskYouHaveToBuyVIP { get { return (string)Language.listId["id1162"]; } }
    /// <summary>
    /// (string) получение текста "Reward" 
    /// </summary>
    public string Reward { get { return (string)Language.listId["id1159"]; } }
    /// <summary>
    /// (string) получение текста "Difficulty of task" 
    /// </summary>
    public string DifficultyTask { get { return (string)Language.listId["id2583"]; } }
    /// <summary>
    /// (string) получение текста "You can refresh list of available tasks using item 1%. You have to choose from the list task you want to perform and origin of the reward (Kingdom Bank or Alliance Treasury)." 
    /// </summary>
    public string YouCanRefreshListOfAvailableTasksUsingItemN { get { return (string)Language.listId["id7504"]; } }
    /// <summary>
    /// (string) получение текста "To perform this task you need alliance. Join one or create your own." 
    /// </summary>
    public string ToPerformThisTaskYouNeedAllianceJoinOneOrCreate { get { return (string)Language.listId["id1161"]; } }
    /// <summary>
    /// (string) получение текста "Tasks" 
    /// </summary>
    public string Win_Name { get { return (string)Language.listId["id1147"]; } }
    /// <summary>
    /// (string) получение текста "VIP" 
    /// </summary>
    public string Tab_VIP { get { return (string)Language.listId["id1148"]; } }
    /// <summary>
    /// (string) получение текста "All tasks of this type are done. New tasks will be available in" 
    /// </summary>
    public string AllTasksOfThisTypeAreDoneNewTasksWillBeAvailableIn { get { return (string)Language.listId["id2581"]; } }


    private SimpleJson.JSONArray _Task_Types;
    /// <summary>
    /// (JSONArray) Получение массива имён типов заданий
    /// </summary>
    public SimpleJson.JSONArray Task_Types
    {
        get
        {
            if (_Task_Types != null)
            {
                return _Task_Types;
            }
            _Task_Types = new SimpleJson.JSONArray();
            _Task_Types.Add(Language.listId["id1153"]);
            _Task_Types.Add(Language.listId["id1154"]);
            _Task_Types.Add(Language.listId["id1155"]);
            _Task_Types.Add(Language.listId["id1156"]);
            _Task_Types.Add(Language.listId["id1157"]);
            _Task_Types.Add(Language.listId["id1158"]);
            _Task_Types.Add(Language.listId["id2274"]);
            return _Task_Types;
        }
    }
}
