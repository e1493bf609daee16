/*
 * A date-picker control that stacks a single-day MonthCalendar over a bar of three buttons. It
 * reports choices through DateTimePickerExDateSeletedEvent as a "yyyy-MM-dd" string, or as an
 * empty string when Clear is pressed. Clicking a day or Confirm reports the calendar selection.
 * Today reports the current date without moving the calendar.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.MultiStageDeploy
{
   public partial class DateTimePickerEx : UserControl
   {
      /// <summary>
      /// Height of the button bar, matching panel1's designer height.
      /// </summary>
      private const int PanelHeight = 40;

      public DateTime SelectedDate
      {
         get { return monthCalendar.SelectionStart; }
         // Setting both ends keeps the selection a single day.
         set { monthCalendar.SelectionStart = value; monthCalendar.SelectionEnd = value; }
      }

      public DateTime MaxDate
      {
         get { return monthCalendar.MaxDate; }
         set { monthCalendar.MaxDate = value; }
      }

      public DateTime MinDate
      {
         get { return monthCalendar.MinDate; }
         set { monthCalendar.MinDate = value; }
      }

      public DateTimePickerEx()
      {
         InitializeComponent();
         // Fits the control to the calendar's actual height plus the button bar.
         this.Height = PanelHeight + monthCalendar.Height;
         InitEvent();
      }

      private void InitEvent()
      {
         monthCalendar.DateSelected += DateSelected;
         btnClear.Click += ClearDate;
         btnToday.Click += SeletedToday;
         btnConfirm.Click += ConfirmDate;
      }

      private void ConfirmDate(object sender, EventArgs e)
      {
         if (DateTimePickerExDateSeletedEvent != null)
         {
            DateTimePickerExDateSeletedEvent(this, monthCalendar.SelectionStart.ToString("yyyy-MM-dd"));
         }
      }

      private void SeletedToday(object sender, EventArgs e)
      {
         if (DateTimePickerExDateSeletedEvent != null)
         {
            DateTimePickerExDateSeletedEvent(this, DateTime.Today.ToString("yyyy-MM-dd"));
         }
      }

      private void ClearDate(object sender, EventArgs e)
      {
         if (DateTimePickerExDateSeletedEvent != null)
         {
            DateTimePickerExDateSeletedEvent(this, string.Empty);
         }
      }

      private void DateSelected(object sender, DateRangeEventArgs e)
      {
         if (DateTimePickerExDateSeletedEvent != null)
         {
            DateTimePickerExDateSeletedEvent(this, monthCalendar.SelectionStart.ToString("yyyy-MM-dd"));
         }
      }

      /// <summary>
      /// curDateTime is a day formatted "yyyy-MM-dd", or empty when cleared.
      /// </summary>
      public delegate void DateTimePickerExDateSeletedHandler(object sender,string curDateTime);
      public event DateTimePickerExDateSeletedHandler DateTimePickerExDateSeletedEvent;

   }


}
