using System;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Oops.Xna.Framework.GameState;

namespace Oops.Xna.Framework.Testing.App
{
    #region PromptScreen Class

    /// <summary>
    /// Computer prompt for an input object.
    /// </summary>
    public class PromptScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Both transitions last 0.4 seconds; the bounds grow or shrink linearly over that time.
        /// </summary>
        private static TimeSpan TransitionInTime = TimeSpan.FromSeconds( 0.4 );
        private static TimeSpan TransitionOutTime = TimeSpan.FromSeconds( 0.4 );

        #endregion Constants

        #region Declarations

        // Enumerates the current state of the prompt object.
        private enum PromptState
        {
            TransitionIn,

            Active,

            TransitionOut,

            Exit,
        }

        private string text;

        private string[] lines;

        private Rectangle currentBounds;

        private Rectangle maximumBounds;

        private PromptState state;

        private PromptCallback callback;

        // Result of the last command executed st this prompt.
        private PromptResult result = PromptResult.None;

        /// <summary>
        /// -1 means any gamepad is polled (indices 0 to 3); any other value restricts input to that
        /// one pad.
        /// </summary>
        private int gamePadIndex = -1;

        private int selectedOption = 0;

        private List< string > options = new List< string >();

        private TimeSpan elapsedTime;

        private SpriteBatch spriteBatch;

        private SpriteFont promptFont;

        private Texture2D promptTexture;

        private WaveBank waveBank;

        private SoundBank soundBank;

        #endregion Declarations

        #region Construction

        /// <summary>
        /// Constructs a new computer prompt that checks the input object upon successful completion.
        /// </summary>
        /// <param name="game">Game object.</param>
        public PromptScreen( Microsoft.Xna.Framework.Game game )
            : base( game, "Prompt" )
        {
            // Empty.
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Initializes the computer prompt to its initial starting state.
        /// </summary>
        /// <param name="text">Text of the prompt.</param>
        /// <param name="callback">Callback function that is passed a PromptResult value and is called after the prompt is closed.</param>
        /// <param name="options">Array of options.</param>
        public void Initialize( string text, PromptCallback callback, params string[] options )
        {
            // The callback is invoked without a null check in GetTransition, so it must be
            // supplied here.
            Debug.Assert( callback != null );

            // Set text.
            this.text = text;

            // Parse text into lines.
            lines = this.text.Split( new char[] { '|' } );

            // Set options.
            this.options.Clear();
            this.options.AddRange( options );

            // With no options given, a single "OK" option is added so that selection and the
            // modulo in Update always have at least one entry.
            if ( this.options.Count == 0 )
            {
                // Width is measured with promptFont, so LoadContent must have run before
                // Initialize is called with text.
                this.options.Add( "OK" );
            }

            // Store callback function.
            this.callback = callback;

            // Calculate maximum bounds.
            maximumBounds.Width = 0;

            // For each line in the text...
            for ( int i = 0; i < lines.Length; i++ )
            {
                // Update maximum bounds if necessary.
                maximumBounds.Width = Math.Max( maximumBounds.Width, Convert.ToInt32( promptFont.MeasureString( lines[ i ] ).X ) );
            }

            // For each option in the options...
            for ( int i = 0; i < this.options.Count; i++ )
            {
                // Update maximum bounds if necessary.
                maximumBounds.Width = Math.Max( maximumBounds.Width, Convert.ToInt32( promptFont.MeasureString( this.options[ i ] ).X ) );
            }

            // Increment the width of the maximum bounds.
            maximumBounds.Width += Convert.ToInt32( promptFont.MeasureString( "W" ).X ) * 2;

            // Compute, add, and subtract to the height value of the maximum bounds.
            maximumBounds.Height = ( lines.Length + this.options.Count + 3 ) * promptFont.LineSpacing;

            // Set the X position of the maximum bounds to the center of the prompt.
            maximumBounds.X = GraphicsDevice.Viewport.TitleSafeArea.Left + ( GraphicsDevice.Viewport.TitleSafeArea.Width >> 1 ) - ( maximumBounds.Width >> 1 );

            // Set the Y position of the maximum bounds to the center of the prompt.
            maximumBounds.Y = GraphicsDevice.Viewport.TitleSafeArea.Top + ( GraphicsDevice.Viewport.TitleSafeArea.Height >> 1 ) - ( maximumBounds.Height >> 1 );
        }

        /// <summary>
        /// Gets the result of the computer prompt, if any.
        /// </summary>
        public PromptResult Result
        {
            // Stays None until the prompt is accepted or cancelled; Enter resets it.
            get { return result; }
        }

        /// <summary>
        /// Gets the index of the selected option.
        /// </summary>
        public int SelectedOption
        {
            get { return selectedOption; }
        }

        /// <summary>
        /// Resets the screen after it is made the active screen.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="previousScreen">Screen that was visible before this one.</param>
        public override void Enter( GameTime gameTime, ref GameScreen previousScreen )
        {
            // Set the computer prompt to active.
            state = PromptState.TransitionIn;

            // Cleared on every entry so a result from a previous showing is not passed to the
            // callback.
            result = PromptResult.None;

            selectedOption = 0;

            // Reset elapsed time of the computer prompt.
            elapsedTime = TimeSpan.Zero;

            // soundBank is created in Initialize(), so that must run before the screen is entered.
            soundBank.PlayCue( "Enter" );

            // Enter the screen.
            base.Enter( gameTime, ref previousScreen );
        }

        /// <summary>
        /// Gets the screen that will next be the primary focus of input.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Update.</param>
        /// <param name="newScreen">Screen that will next be the primary focus of input.</param>
        /// <returns>True to carry out the transition, otherwise false.</returns>
        public override bool GetTransition( GameTime gameTime, ref GameScreen newScreen )
        {
            // If the computer prompt has exited...
            if ( state == PromptState.Exit )
            {
                // The callback receives the selected option index only on Accept; a cancel passes
                // -1.
                return callback( ( result == PromptResult.Accept ? SelectedOption : -1 ), gameTime, ref newScreen );
            }
         
            // While the prompt has not exited, true is returned.
            return true;
        }

        /// <summary>
        /// Loads graphics content for the screen.
        /// </summary>
        protected override void LoadContent()
        {
            // Create new sprite batch to be used for screen rendering.
            spriteBatch = new SpriteBatch( this.GraphicsDevice );

            // Load the font used to draw the text in the prompt.
            promptFont = this.Game.GetContent().Load< SpriteFont >( @".\Content\Fonts\prompt" );

            // Load the texture for the prompt.
            promptTexture = this.Game.GetContent().Load< Texture2D >( @".\Content\Textures\prompt" );

            // Load the rest of the content.
            base.LoadContent();
        }

        /// <summary>
        /// Unloads graphics content used by the screen.
        /// </summary>
        protected override void UnloadContent()
        {
            // spriteBatch is null if LoadContent never ran.
            if ( spriteBatch != null )
            {
                spriteBatch.Dispose();
            }

            // Unload the rest of the content.
            base.UnloadContent();
        }

        /// <summary>
        /// Releases the audio banks, which Initialize creates.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( soundBank != null ) soundBank.Dispose();
                if ( waveBank != null ) waveBank.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Initializes the screen's content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Initialize the wave bank and sound bank for the prompt.
            waveBank = new WaveBank( this.AudioService.AudioEngine, @".\Content\Audio\Prompt.xwb" );
            // Both banks play through the audio engine of AudioService.
            soundBank = new SoundBank( this.AudioService.AudioEngine, @".\Content\Audio\Prompt.xsb" );
        }

        /// <summary>
        /// Updates the game screen.
        /// </summary>
        /// <param name="gameTime">GameTime object.</param>
        public override void Update( GameTime gameTime )
        {
            // Add to the elapsed time.
            elapsedTime += gameTime.ElapsedGameTime;

            // Determine the current state of the computer prompt.
            switch ( state )
            {
                // Scale grows from 0 to 1; e.g. at 0.2 s of 0.4 s it is 0.5 and the box is half
                // its full size.
                case PromptState.TransitionIn:
                {
                    // Determine the progress of the transition.
                    float transitionScale = (float)( elapsedTime.TotalSeconds / TransitionInTime.TotalSeconds );

                    // If the transition is complete...
                    if ( transitionScale >= 1.0f )
                    {
                        // The overshoot past the transition time is carried into the next state
                        // rather than discarded.
                        elapsedTime -= TransitionInTime;

                        state = PromptState.Active;
                    }

                    // Clamp the minimum and maximum values for the transition scale.
                    transitionScale = MathHelper.Clamp( transitionScale, 0.001f, 1.0f );

                    // Set the current bounds of the prompt, which are dependent on the maximum bounds and the transition scale.
                    currentBounds = maximumBounds;

                    // Inflating by a negative half-size shrinks around the centre; with width 200
                    // and scale 0.5 the box shrinks by 50 on each side, leaving 100 wide.
                    currentBounds.Inflate(
                        -Convert.ToInt32( ( maximumBounds.Width >> 1 ) - ( maximumBounds.Width >> 1 ) * transitionScale ),
                        -Convert.ToInt32( ( maximumBounds.Height >> 1 ) - ( maximumBounds.Height >> 1 ) * transitionScale ) );

                    break;
                }

                case PromptState.Active:
                {
                    // With no pad chosen, pads 0 through 3 are all checked, each in turn.
                    int firstGamePad = ( gamePadIndex == -1 ? 0 : gamePadIndex );

                    int lastGamePad = ( gamePadIndex == -1 ? 3 : gamePadIndex );

                    // For each supported gamepad...
                    for ( int i = firstGamePad; i <= lastGamePad; i++ )
                    {
                        // If the Escape key on the keyboard or the B button or Back button on the gamepad were pressed...
                        if ( InputService.IsKeyPressed( Keys.Escape ) || InputService.IsGamePadButtonPressed( i, Buttons.B ) || InputService.IsGamePadButtonPressed( i, Buttons.Back ) )
                        {
                            result = PromptResult.Cancel;

                            elapsedTime = TimeSpan.Zero;

                            state = PromptState.TransitionOut;

                            soundBank.PlayCue( "Exit" );

                            // Each break leaves the pad loop, so at most one action is handled per
                            // frame even if several pads or keys are pressed.
                            break;
                        }

                        // If the Up key on the keyboard or the DPad Up button or the left stick Up button on the gamepad were pressed...
                        else if ( InputService.IsKeyPressed( Keys.W ) || InputService.IsKeyPressed( Keys.Up ) || InputService.IsGamePadButtonPressed( i, Buttons.DPadUp )
                            || ( ( InputService.GetGamePadLeftThumbStick( i ).Y > 0.0f ) && ( InputService.GetGamePadLeftThumbStickPrevious( i ).Y <= 0.0f ) ) )
                        {
                            int index = selectedOption - 1;

                            if ( index < 0 )
                            {
                                // Moving up from the first option wraps around to the last.
                                index = options.Count - 1;
                            }

                            // With a single option the index does not change, so no sound plays.
                            if ( selectedOption != index )
                            {
                                selectedOption = index;

                                soundBank.PlayCue( "Selection" );
                            }

                            break;
                        }

                        // If the Down key on the keyboard or the DPad Down button or the left stick Down button on the gamepad were pressed...
                        else if ( InputService.IsKeyPressed( Keys.S ) || InputService.IsKeyPressed( Keys.Down ) || InputService.IsGamePadButtonPressed( i, Buttons.DPadDown )
                            || ( ( InputService.GetGamePadLeftThumbStick( i ).Y < 0.0f ) && ( InputService.GetGamePadLeftThumbStickPrevious( i ).Y >= 0.0f ) ) )
                        {
                            // Moving down from the last option wraps around to the first.
                            int index = ( selectedOption + 1 ) % options.Count;

                            if ( selectedOption != index )
                            {
                                selectedOption = index;

                                soundBank.PlayCue( "Selection" );
                            }

                            break;
                        }
                        
                        // If the Enter key on the keyboard or the A button on the gamepad were pressed...
                        else if ( InputService.IsKeyPressed( Keys.Enter ) || InputService.IsGamePadButtonPressed( i, Buttons.A ) )
                        {
                            result = PromptResult.Accept;

                            elapsedTime = TimeSpan.Zero;

                            state = PromptState.TransitionOut;

                            soundBank.PlayCue( "Exit" );

                            break;
                        }
                    }

                    break;
                }

                // Scale falls from 1 to 0 over TransitionOutTime, mirroring the transition in.
                case PromptState.TransitionOut:
                {
                    // Determine the progress of the transition.
                    float transitionScale = 1.0f - (float)( elapsedTime.TotalSeconds / TransitionOutTime.TotalSeconds );

                    // If the transition is complete...
                    if ( transitionScale <= 0.0f )
                    {
                        // Reaching Exit lets GetTransition invoke the callback.
                        elapsedTime -= TransitionOutTime;

                        state = PromptState.Exit;
                    }

                    // Clamp the minimum and maximum values for the transition scale.
                    transitionScale = MathHelper.Clamp( transitionScale, 0.001f, 1.0f );

                    // Set the current bounds of the prompt, which are dependent on the maximum bounds and the transition scale.
                    currentBounds = maximumBounds;

                    currentBounds.Inflate(
                        -Convert.ToInt32( ( maximumBounds.Width >> 1 ) - ( maximumBounds.Width >> 1 ) * transitionScale ),
                        -Convert.ToInt32( ( maximumBounds.Height >> 1 ) - ( maximumBounds.Height >> 1 ) * transitionScale ) );

                    break;
                }
            }

            // Update the rest of the screen.
            base.Update( gameTime );
        }

        /// <summary>
        /// Draws the computer prompt and all of its contents.
        /// </summary>
        /// <param name="gameTime">GameTime object.</param>
        public override void Draw( GameTime gameTime )
        {
            // SaveState restores the device render states after the batch, since the underlying
            // scene also draws with the device.
            spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState );

            // If the prompt is not done with the exit state...
            if ( state != PromptState.Exit )
            {
                // Draw the prompt.
                spriteBatch.Draw( promptTexture, currentBounds, Color.White );
            }

            // If the prompt is in it's active state..
            if ( state == PromptState.Active )
            {
                // Set a default vector to update the position of the text.
                Vector2 position = new Vector2();

                // One blank line of padding above the text; the height formula adds three extra
                // line spacings for padding around text and options.
                position.Y = maximumBounds.Top + promptFont.LineSpacing;

                // For each line in the text...
                for ( int i = 0; i < lines.Length; i++ )
                {
                    // If the current line in the text contains something...
                    if ( !String.IsNullOrEmpty( lines[ i ] ) )
                    {
                        // Update the X position for the text.
                        position.X = maximumBounds.Left + ( maximumBounds.Width >> 1 ) - ( promptFont.MeasureString( lines[ i ] ).X * 0.5f );

                        spriteBatch.DrawString( promptFont, lines[ i ], position, Color.White );
                    }

                    // Empty lines still advance the position so they show as blank rows.
                    position.Y += promptFont.LineSpacing;
                }

                // Increment the line spacing.
                position.Y += promptFont.LineSpacing;

                // Update the X position for the text.
                position.X = maximumBounds.Left + ( maximumBounds.Width >> 1 );

                // For each option in the options...
                for ( int i = 0; i < options.Count; i++ )
                {
                    float scale;
                    
                    Color color;

                    // If the selected option is the current option...
                    if ( i == selectedOption )
                    {
                        // Pulse the selected option.
                        float t = (float)Math.Sin( gameTime.TotalGameTime.TotalSeconds * 6 ) + 1;

                        scale = 1 + t * 0.05f;

                        color = Color.Yellow;
                    }
                    else
                    {
                        scale = 1;

                        color = Color.White;
                    }

                    // Centring the origin keeps the pulsing option scaled about its own middle.
                    Vector2 origin = new Vector2( promptFont.MeasureString( options[ i ] ).X * 0.5f, promptFont.LineSpacing >> 1 );

                    spriteBatch.DrawString( promptFont, options[ i ], position, color, 0, origin, scale, SpriteEffects.None, 0 );

                    position.Y += promptFont.LineSpacing;
                }
            }

            spriteBatch.End();

            // Draw the enclosed contents of the prompt.
            base.Draw( gameTime );
        }

        #endregion Methods
    }

    #endregion PromptScreen Class
}
