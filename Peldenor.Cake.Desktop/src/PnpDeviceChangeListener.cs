/*
 * Watches WMI for Plug and Play devices being added or removed and raises one shared event per
 * change on a thread-pool task, so the WMI callback thread never waits on handlers. One watcher
 * reports creations and the other deletions, and both feed the same event. Nothing is reported
 * until Start is called, and Dispose stops and frees both watchers.
 */
using System;
using System.Management;

namespace Peldenor.Cake.Desktop
{
	public class PnpDeviceChangeEventArgs : EventArgs
	{
		public PnpDeviceChangeEventArgs(bool isConnected, string deviceId)
		{
			IsConnected = isConnected;
			// Handlers of the change event can rely on DeviceId never being null.
			DeviceId = deviceId ?? throw new ArgumentNullException(nameof(deviceId));
		}

		public bool IsConnected { get; }

		public string DeviceId { get; }
	}

	internal class PnpDeviceChangeListener : IDisposable
	{
		public PnpDeviceChangeListener()
		{
			// WITHIN 1 makes WMI poll every second, so a change can be reported up to about a
			// second late.
			const string query = "SELECT * FROM __InstanceCreationEvent WITHIN 1 WHERE TargetInstance ISA 'Win32_PnPEntity'";

			creationWatcher = new ManagementEventWatcher(query);
			creationWatcher.EventArrived += CreationWatcher_EventArrived;

			deletionWatcher = new ManagementEventWatcher("SELECT * FROM __InstanceDeletionEvent WITHIN 1 WHERE TargetInstance ISA 'Win32_PnPEntity'");
			deletionWatcher.EventArrived += DeletionWatcher_EventArrived;
		}

		public event EventHandler<PnpDeviceChangeEventArgs> PnpDeviceChangedEvent;

		public void Start()
		{
			creationWatcher.Start();
			deletionWatcher.Start();
		}

		public void Stop()
		{
			creationWatcher.Stop();
			deletionWatcher.Stop();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing.
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose managed resources
					if (creationWatcher != null)
					{
						creationWatcher.Stop();
						creationWatcher.Dispose();
					}

					if (deletionWatcher != null)
					{
						deletionWatcher.Stop();
						deletionWatcher.Dispose();
					}
				}

				disposed = true;
			}
		}

		protected void OnPnpDeviceChangeEvent(PnpDeviceChangeEventArgs args)
		{
			PnpDeviceChangedEvent?.Invoke(this, args);
		}

		private bool disposed;

		private ManagementEventWatcher creationWatcher;

		private ManagementEventWatcher deletionWatcher;

		private void CreationWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			try
			{
				if (e.NewEvent["TargetInstance"] is ManagementBaseObject targetInstance)
				{
					// The arguments are built now and passed in as the task's state, so the
					// handler runs on a pool thread with the values read at this point.
					System.Threading.Tasks.Task.Factory.StartNew(args =>
					{
						OnPnpDeviceChangeEvent((PnpDeviceChangeEventArgs)args);
					}, new PnpDeviceChangeEventArgs(true, targetInstance["DeviceId"] as string));
				}
			}
			catch (ManagementException)
			{
			}
		}

		private void DeletionWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
			try
			{
				if (e.NewEvent["TargetInstance"] is ManagementBaseObject targetInstance)
				{
					System.Threading.Tasks.Task.Factory.StartNew(args =>
					{
						OnPnpDeviceChangeEvent((PnpDeviceChangeEventArgs)args);
					}, new PnpDeviceChangeEventArgs(false, targetInstance["DeviceId"] as string));
				}
			}
			catch (ManagementException)
			{
			}
		}
	}
}
