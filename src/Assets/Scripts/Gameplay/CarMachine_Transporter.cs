/*
 * Runs a cargo transporter. The component disables itself in Init. SetMinigame picks the game type
 * from whichever of MinigameTransporter or MinigameDolly the playing minigame carries, and
 * MachineUpdate dispatches on that type. In the dolly game, load and unload input is passed to
 * MinigameDolly unless cargo is already moving.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Transporter : CarMachine
	{
		public TransporterGameType m_MinigameType;

		public override void Init()
		{
			base.Init();
			this.enabled = false;
		}

		public CarDolly[] m_Dollys;

		public void SetDollies(CarDolly[] arr)
		{
			m_Dollys = arr;
		}

		public override void MachineUpdate()
		{
			switch (m_MinigameType)
			{
				case TransporterGameType.CARGO_TRANSPORTER: TransporterGameUpdate(); break;
				case TransporterGameType.CARGO_DOLLY: DollyGameUpdate(); break;
			}
		}

		public bool m_CargoMoving;

		private void TransporterGameUpdate()
		{
			
		}

		private void DollyGameUpdate()
		{
			if (m_CargoMoving)
			{
				return;
			}

			// CARGO_DOLLY is only chosen when this component was found in SetMinigame.
			MinigameDolly dolly = m_PlayingMinigame.GetComponent<MinigameDolly>();
			// Load is checked first, so it wins when both inputs are pressed.
			if (InputBase.InputManager.CargoLoad)
			{
				dolly.LoadCargo();
			}
			else if (InputBase.InputManager.CargoUnload)
			{
				dolly.UnloadCargo();
			}
		}

		public bool HasCargo
		{
			get
			{
				// True as soon as any dolly holds cargo; m_Dollys must have been set through
				// SetDollies first.
				foreach(CarDolly dolly in m_Dollys)
				{
					if (dolly.m_Cargo != null)
					{
						return true;
					}
				}
				return false;
			}
		}

		public override void SetMinigame(MinigameBackup game)
		{
			base.SetMinigame(game);
			if (m_PlayingMinigame != null)
			{
				MinigameTransporter transporter = m_PlayingMinigame.GetComponent<MinigameTransporter>();
				MinigameDolly dolly = m_PlayingMinigame.GetComponent<MinigameDolly>();

				// If both components are present, the transporter type takes priority.
				if (transporter != null)
				{
					m_MinigameType = TransporterGameType.CARGO_TRANSPORTER;
				}
				else if (dolly != null)
				{
					m_MinigameType = TransporterGameType.CARGO_DOLLY;
				}
				else
				{
					m_MinigameType = TransporterGameType.NONE;
				}
			}
			else
			{
				m_MinigameType = TransporterGameType.NONE;
			}
		}

		public override string GetMachineValue(int id)
		{
			if (m_PlayingMinigame == null)
			{
				return base.GetMachineValue(id);
			}
			// When a minigame is playing, every id falls through to "ERROR".
			switch (id)
			{
				case 1:break;
				case 2:break;
			}
			return "ERROR";
		}
	}
}
