/*
 * Edits a receiver channel label of at most 16 characters, shown in upper case. Each character
 * must be an ASCII letter or digit or match the inherited StandardPermittedSpecialCharacters.
 * Typed text is filtered in OnPreviewTextInput, and pasted text is checked by a command handler
 * attached only while the box has keyboard focus. Enter or Escape moves focus to the next element,
 * and right-click menus are suppressed.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sony.WirelessStudio.Controls
{
	public class RXChannelLabelTextBox : DevicePropertyTextBox
	{
		public RXChannelLabelTextBox()
		{
			this.MaxLength = 16;
			this.CharacterCasing = CharacterCasing.Upper;
			// With input method editors disabled, text arrives as direct keystrokes that
			// OnPreviewTextInput can check.
			InputMethod.SetIsInputMethodEnabled( this, false );
			this.ContextMenu = null;
		}

		/// <summary>
		/// Checks the characters one at a time. Each must be an ASCII letter or digit, or contain
		/// an entry of StandardPermittedSpecialCharacters; an empty string passes.
		/// </summary>
		protected override bool IsValidText( string text )
		{
			var regex = new Regex( @"^[a-zA-Z0-9]" );
			foreach ( var letter in text ) {
				var str = letter.ToString();
				if ( !regex.IsMatch( str ) ) {
					var isPermittedSpecialCharacter = false;
					foreach ( var permittedSpecialCharacter in StandardPermittedSpecialCharacters ) {
						if ( str.Contains( permittedSpecialCharacter ) ) {
							isPermittedSpecialCharacter = true;
							break;
						}
					}
					if ( !isPermittedSpecialCharacter ) {
						return false;
					}
				}
			}
			return true;
		}

		private void MoveFocusIfEnterOrEscKeyDown( Key key )
		{
			if ( key == Key.Return || key == Key.Escape ) {
				var elm = Keyboard.FocusedElement as UIElement;
				elm?.MoveFocus( new TraversalRequest( FocusNavigationDirection.Next ) );
			}
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			base.OnKeyDown( e );
			MoveFocusIfEnterOrEscKeyDown( e.Key );
		}

		protected override void OnGotKeyboardFocus( KeyboardFocusChangedEventArgs e )
		{
			base.OnGotKeyboardFocus( e );
			// This is paired with the removal on lost focus, so the paste check applies to this
			// box only while it has focus.
			CommandManager.AddPreviewExecutedHandler( this, CommandManager_PreviewExecuted );
		}

		protected override void OnLostKeyboardFocus( KeyboardFocusChangedEventArgs e )
		{
			CommandManager.RemovePreviewExecutedHandler( this, CommandManager_PreviewExecuted );
			base.OnLostKeyboardFocus( e );
		}

		protected override void OnMouseRightButtonUp( System.Windows.Input.MouseButtonEventArgs e )
		{
			e.Handled = true;
		}

		protected override void OnPreviewTextInput( TextCompositionEventArgs e )
		{
			e.Handled = !IsValidText( e.Text );
		}

		private void CommandManager_PreviewExecuted( object sender, System.Windows.Input.ExecutedRoutedEventArgs e )
		{
			if ( e.Command == System.Windows.Input.ApplicationCommands.Paste ) {
				var cliptext = System.Windows.Clipboard.GetText();
				// Marking the command handled cancels the whole paste when any character is
				// invalid, rather than filtering out the bad characters.
				e.Handled = !IsValidText( cliptext );
			}
		}
	}
}
