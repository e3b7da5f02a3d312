/*
 * Base for switches: it keeps the current SwitchStatus and mirrors it on the energy wire
 * renderers. The wires are lit for any status other than disconnected.
 */
using UnityEngine;

public class SwitchPattern : SwitchablePattern
{
		public Renderer[] energyWires;
		protected int energyWiresCount;
		protected SwitchStatus switchState;

		internal virtual void Awake()
		{
				// Subclasses must call base.Awake; otherwise the count stays 0 and setSwitchStatus
				// never touches the wires.
				energyWiresCount = energyWires.Length;
		}

		internal virtual SwitchStatus getSwitchStatus()
		{
				return switchState;
		}

		protected virtual void setSwitchStatus(SwitchStatus status)
		{
				switchState = status;

				if (energyWiresCount > 0) {
						if (status != SwitchStatus.disconnected) {
								foreach (Renderer wire in energyWires) {
										wire.enabled = true;
								}
						} else {
								foreach (Renderer wire in energyWires) {
										wire.enabled = false;
								}
						}
				}
		}
}
