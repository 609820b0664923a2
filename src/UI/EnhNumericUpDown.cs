using System;
using System.Windows.Forms;

namespace FimFictionConverter.UI
{
	/// <summary>
	/// Arguments of EnhNumericUpDown.ValueEntered: the value that was entered before.
	/// </summary>
	public class ValueEnteredEventArgs : EventArgs
	{
		public decimal Oldvalue { get; private set; }

		public ValueEnteredEventArgs(decimal oldvalue)
		{
			Oldvalue = oldvalue;
		}
	}

	/// <summary>
	/// NumericUpDown that tells apart a value the user commits (up/down buttons or arrow keys,
	/// Enter, leaving the box) from one set in code. Committed values become EnteredValue and raise
	/// ValueEntered; setting Value in code keeps EnteredValue in step without the event.
	/// </summary>
	public class EnhNumericUpDown : NumericUpDown
	{
		private decimal m_EnteredValue;
		private bool m_UserEntry;

		public event EventHandler<ValueEnteredEventArgs> ValueEntered;

		/// <summary>
		/// Setting it sets Value and raises ValueEntered, even when the number is unchanged.
		/// </summary>
		public decimal EnteredValue
		{
			get { return m_EnteredValue; }
			set
			{
				decimal oldValue = m_EnteredValue;
				Value = value;
				m_EnteredValue = value;
				OnValueEntered(new ValueEnteredEventArgs(oldValue));
			}
		}

		public override void UpButton()
		{
			CommitUserEntry(base.UpButton);
		}

		public override void DownButton()
		{
			CommitUserEntry(base.DownButton);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter)
				CommitUserEntry(null);
		}

		protected override void OnLeave(EventArgs e)
		{
			CommitUserEntry(() => base.OnLeave(e));
		}

		protected override void OnValueChanged(EventArgs e)
		{
			if (!m_UserEntry)
				m_EnteredValue = Value;
			base.OnValueChanged(e);
		}

		protected virtual void OnValueEntered(ValueEnteredEventArgs e)
		{
			if (ValueEntered != null)
				ValueEntered(this, e);
		}

		/// <summary>
		/// Runs the user's action and takes in typed text; a value that differs from the entered
		/// one is then entered.
		/// </summary>
		private void CommitUserEntry(Action userAction)
		{
			m_UserEntry = true;
			try
			{
				if (userAction != null)
					userAction();
				ValidateEditText();
			}
			finally
			{
				m_UserEntry = false;
			}
			if (Value != m_EnteredValue)
				EnteredValue = Value;
		}
	}
}
