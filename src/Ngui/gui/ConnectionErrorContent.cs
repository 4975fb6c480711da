/*
 * Fills the connection error control from the panel data each time the controls update. The
 * description comes from text, an optional code from errorCode, an optional extra message from
 * additionalMessage and the restart caption from buttonText. The code label moves depending on
 * whether the extra message shows. Captions come from Language when Language.Message is loaded and
 * from LanguageDefaults otherwise. The support and restart buttons only raise events, and their
 * subscribers decide what happens.
 */
using NGUI;
using UnityEngine;

	public class ConnectionErrorContent : DynamicControl
	{
		private readonly EZData.Property<string> _privateSupportCaptionProperty = new EZData.Property<string>();

		public EZData.Property<string> SupportCaptionProperty { get { return _privateSupportCaptionProperty; } }
		public string SupportCaption {
			get { return SupportCaptionProperty.GetValue(); }
			set { SupportCaptionProperty.SetValue(value); }
		}

		private readonly EZData.Property<string> _privateRestartCaptionProperty = new EZData.Property<string>();

		public EZData.Property<string> RestartCaptionProperty { get { return _privateRestartCaptionProperty; } }
		public string RestartCaption {
			get { return RestartCaptionProperty.GetValue(); }
			set { RestartCaptionProperty.SetValue(value); }
		}

		private readonly EZData.Property<string> _privateErrorCodeTextProperty = new EZData.Property<string>();

		public EZData.Property<string> ErrorCodeTextProperty { get { return _privateErrorCodeTextProperty; } }
		public string ErrorCodeText {
			get { return ErrorCodeTextProperty.GetValue(); }
			set { ErrorCodeTextProperty.SetValue(value); }
		}

		private readonly EZData.Property<string> _privateErrorMessageTextProperty = new EZData.Property<string>();

		/// <summary>
		/// The message text is bound through ErrorCodeMessageProperty, not through a property named
		/// after ErrorMessageText.
		/// </summary>
		public EZData.Property<string> ErrorCodeMessageProperty { get { return _privateErrorMessageTextProperty; } }
		public string ErrorMessageText {
			get { return ErrorCodeMessageProperty.GetValue(); }
			set { ErrorCodeMessageProperty.SetValue(value); }
		}

		private readonly EZData.Property<string> _privateErrorDescriptionTextProperty = new EZData.Property<string>();

		public EZData.Property<string> ErrorDescriptionTextProperty { get { return _privateErrorDescriptionTextProperty; } }
		public string ErrorDescriptionText {
			get { return ErrorDescriptionTextProperty.GetValue(); }
			set { ErrorDescriptionTextProperty.SetValue(value); }
		}

		private readonly EZData.Property<bool> _privateErrorCodeVisibleProperty = new EZData.Property<bool>();

		public EZData.Property<bool> ErrorCodeVisibleProperty { get { return _privateErrorCodeVisibleProperty; } }
		public bool ErrorCodeVisible {
			get { return ErrorCodeVisibleProperty.GetValue(); }
			set { ErrorCodeVisibleProperty.SetValue(value); }
		}

		private readonly EZData.Property<bool> _privateErrorMessageVisibleProperty = new EZData.Property<bool>();

		public EZData.Property<bool> ErrorMessageVisibleProperty { get { return _privateErrorMessageVisibleProperty; } }
		public bool ErrorMessageVisible {
			get { return ErrorMessageVisibleProperty.GetValue(); }
			set { ErrorMessageVisibleProperty.SetValue(value); }
		}

		private readonly EZData.Property<Vector3> _privatePositionCodeProperty = new EZData.Property<Vector3>();

		public EZData.Property<Vector3> PositionCodeProperty { get { return _privatePositionCodeProperty; } }
		public Vector3 PositionCode {
			get { return PositionCodeProperty.GetValue(); }
			set { PositionCodeProperty.SetValue(value); }
		}

		/// <summary>
		/// Either event may have no subscribers; the matching click method then does nothing.
		/// </summary>
		public event EmptyHandler SupportClicked;

		public event EmptyHandler RestartClicked;

		public ConnectionErrorContent() :
			base("ErrorDialog/ConnectionErrorControl")
		{}

		public virtual void SupportClick()
		{
			if (SupportClicked != null)
			{
				SupportClicked();
			}
		}

		public virtual void RestartClick()
		{
			if (RestartClicked != null)
			{
				RestartClicked();
			}
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			ErrorDescriptionText = Data.Get<string>("text");
			string errorCode = Data.Get<string>("errorCode");
			ErrorCodeVisible = !string.IsNullOrEmpty(errorCode);
			string message = Data.Get<string>("additionalMessage");
			// Newlines become spaces before the visibility check, so a message that is only a
			// newline still counts as visible.
			message = message.Replace('\n', ' ');
			ErrorMessageVisible = !string.IsNullOrEmpty(message);
			// The code label sits at y -47 when the extra message shows and at y -75 when it does
			// not.
			PositionCode = ErrorMessageVisible ? new Vector3(0f, -47f, 0f) : new Vector3(0f, -75f, 0f);
			if (Language.Message != null)
			{
				// ErrorCodeText is formatted only for a non-empty code; otherwise it keeps its old
				// value, which ErrorCodeVisible hides.
				if (!string.IsNullOrEmpty(errorCode))
				{
					ErrorCodeText = string.Format(Language.Message.CodeOfError, errorCode);
				}
				SupportCaption = Language.Common.Support;
				ErrorMessageText = message;
				string buttonCaption = Data.Get<string>("buttonText");
				// A non-empty buttonText replaces the default restart caption.
				RestartCaption = !string.IsNullOrEmpty(buttonCaption) ? buttonCaption : Language.Common.Restart;
			}
			else
			{
				// Without loaded messages the raw code is shown unformatted, and the captions come
				// from the built-in defaults.
				ErrorCodeText = errorCode;
				SupportCaption = LanguageDefaults.Common.ContactSupport;
				ErrorMessageText = message;
				string buttonCaption = Data.Get<string>("buttonText");
				RestartCaption = !string.IsNullOrEmpty(buttonCaption) ? buttonCaption : LanguageDefaults.Common.Restart;
			}
		}
	}
