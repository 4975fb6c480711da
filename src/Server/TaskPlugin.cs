/*
 * Sends task actions to the server and turns task pushes into events. Activate, TakeAward and
 * SpeedupTask build requests for SendAndWait. The constructor registers handlers for single-task
 * add, update and remove, a timer message, a remove-all message and the speed-up reply.
 * Single-task pushes raise Changed or SuccessSpeedUp with a TaskEventData, the timer push raises
 * TasksTime with a TimerData, and remove-all raises TasksRemoveAll with no payload.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

namespace Server
{
    public class TaskPlugin : BasePlugin
    {
        /// <summary>
        /// TASK_ADD and TASKS_REMOVE_ALL use the tcc prefix while TASK_REMOVE and TASK_UPDATE use
        /// tsc; listener registration matches these exact strings.
        /// </summary>
        public const string TASK_ADD = "tcc.add";
        public const string TASK_REMOVE = "tsc.rmv";
        public const string TASK_UPDATE = "tsc.upd";
        public const string TASKS_REMOVE_ALL = "tcc.rmv";
        public const string TASKS_TIME = "tcc.adt";
        /// <summary>
        /// Request commands; only SPEEDUP_TASK is also registered as a listener, so its reply
        /// raises SuccessSpeedUp.
        /// </summary>
        public const string ACTIVATE_TASK = "act.tsa";
        public const string TAKE_AWARD = "act.tsc";
        public const string SPEEDUP_TASK = "act.tss";

        public TaskPlugin(ServerController server)
        {
            server.AddServerEventListener(TASK_ADD, TaskAddHandler);
            server.AddServerEventListener(TASK_UPDATE, TaskUpdateHandler);
            server.AddServerEventListener(TASK_REMOVE, TaskRemoveHandler);
            server.AddServerEventListener(TASKS_TIME, TasksTimeHandler);
            server.AddServerEventListener(TASKS_REMOVE_ALL, TasksRemoveAllHandler);
            server.AddServerEventListener(SPEEDUP_TASK, TaskSuccessSpeedUpHandler);
        }

        #region EventHandler

        public event UpdateHandler<TaskEventData> Changed;
        public event UpdateHandler<TaskEventData> SuccessSpeedUp;
        public event ParameterHandler<TimerData> TasksTime;
        public event EmptyHandler TasksRemoveAll;
        #endregion

        #region request method

        /// <summary>
        /// taskId goes as a string under tid and taskClass as its integer value under tc.
        /// </summary>
        public void Activate(string taskId,TaskClass taskClass)
        {
            SendAndWait(RequestBuilder.Build(ACTIVATE_TASK)
                .AddParam("tid", taskId)
                .AddParam("tc", (int)taskClass)
                );
        }

        public void TakeAward(string taskId)
        {
            SendAndWait(RequestBuilder.Build(TAKE_AWARD)
                .AddParam("tid", taskId)
                );
        }

        /// <summary>
        /// money is sent as 1 or 0, so SpeedupTask("t", 4, false, 1) sends tid=t, iid=4, m=0, c=1.
        /// </summary>
        public void SpeedupTask(string taskId, int itemId, bool money, int count)
        {
            SendAndWait(RequestBuilder.Build(SPEEDUP_TASK)
                         .AddParam("tid", taskId)
                         .AddParam("iid", itemId)
                         .AddParam("m", money ? 1 : 0)
                         .AddParam("c", count));
        }
        #endregion

        #region response method

        private void TaskSuccessSpeedUpHandler(SocketEventData data)
        {
            if (SuccessSpeedUp != null)
            {
                SuccessSpeedUp(UpdateTypes.Update, new TaskEventData(data));
            }
        }

        private void TaskAddHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Add, new TaskEventData(data));
            }
        }

        private void TaskUpdateHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Update, new TaskEventData(data));
            }
        }

        private void TaskRemoveHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Remove, new TaskEventData(data));
            }
        }

        private void TasksTimeHandler(SocketEventData data)
        {
            if (TasksTime != null)
            {
                // TimerData receives the payload and the message's ReceiveTime; this is the only
                // handler in the class that passes the receive time on.
                TasksTime(new TimerData(data.Data, data.ReceiveTime));
            }
        }

        private void TasksRemoveAllHandler(SocketEventData data)
        {
            // The message body is ignored; subscribers get only the signal.
            if (TasksRemoveAll != null)
            {
                TasksRemoveAll();
            }
        }

        #endregion
    }
}
