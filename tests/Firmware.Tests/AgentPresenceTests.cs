/*
 * Walks one agent through its life on the agent presence remote interface. It creates an agent
 * with one action and a startup and timeout interval, reads it back from the agent list, and
 * deletes it. Afterwards the list must be empty and the newest firmware event log record must
 * describe the deletion.
 */
using System.Collections.Generic;
using System.Linq;
using Intel.Manageability.AgentPresence;
using Xunit;

namespace Firmware.Tests
{
    public class AgentPresenceTests
    {
        [Fact]
        public void AgentIsCreatedListedAndDeleted()
        {
            var amt = Device.Connect("agent-presence-device");
            // One action, for a move from Cs0Active to Cs0Idle, with the third argument set to
            // true.
            var actions = new List<AgentAction> { new AgentAction(AgentState.Cs0Active, AgentState.Cs0Idle, true) };

            amt.AgentPresence.Remote.CreateOrUpdateAgent(new Agent("UsbBlocker", actions, 120, 30));

            var listed = amt.AgentPresence.Remote.GetAllAgents().Single();
            Assert.Equal("UsbBlocker", listed.ApplicationName);
            Assert.Equal(120, listed.StartupInterval);
            Assert.Equal(30, listed.TimeoutInterval);
            // Creating an agent does not start it, so its watchdog is expected in NotStarted.
            Assert.Equal(WatchdogState.NotStarted, listed.CurrentState);

            amt.AgentPresence.Remote.DeleteAgent("UsbBlocker");

            Assert.Empty(amt.AgentPresence.Remote.GetAllAgents());
            // The deletion is in the firmware event log as an agent presence event.
            var last = amt.Events.Log.GetAllRecords().Last();
            Assert.Equal(18u, last.SensorType.Id);
            Assert.Equal(10u, last.EventType.Id);
            // Byte 7 of the record's event data carries the agent state; here it must be
            // ApplicationDeleted.
            Assert.Equal((byte)SynoLor.AgentState.ApplicationDeleted, last.EventData[7]);
        }
    }
}
