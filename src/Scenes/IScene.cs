/*
 * Declares what each scene offers the game: content loading, controller input for a sprite,
 * updating, drawing within a title-safe rectangle plus a HUD, and gravity for a point against a
 * tile list. Scenes also expose settable music, platforms, tiles, tint, camera offset and overlay
 * flags, and link onward through SetNextScene or SetWarpScene.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IronAxe.Objects;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IronAxe.Scenes
{
    public interface IScene
    {
        void LoadContent(ContentManager content);
        /// <summary>
        /// The three ShowScreen values arrive as parameters, so the caller supplies the controls,
        /// equipment and shop screens rather than the scene holding them.
        /// </summary>
        void UpdateControllers(Sprite sprite, GameTime gameTime, PlayerIndex playerIndex, ShowScreen showControls, ShowScreen showEquipment, ShowScreen showShop);
        void UpdateScene(GameTime gameTime);
        void Draw(SpriteBatch spriteBatch, Rectangle titleSafeArea);
        bool Enable { get; set; }
        void Gravity(GameTime gameTime, int x, int y, bool enemy, List<Tile> tiles);
        void SetNextScene(IScene scene);
        Song Music { get; set; }
        Sprite ControlSprite { get; }
        void Reset(bool start);
        bool LevelEdit { get; set; }
        List<Sprite> Platforms { get; set; }
        bool ExitConfirm { get; set; }
        bool ShowControls { get; set; }
        void SetKeyPress();
        string Name { get; set; }
        Color TintBG { get; set; }
        void NewGame();
        Tiles Tiles { get; set; }
        bool ShowEquipment { get; set; }
        void HUDDisplay(SpriteBatch spriteBatch, Color fadeColor, bool torchDisplay);
        TimeSpan TS { get; set; }
        bool ShowShop { get; set; }
        int OffsetCamera { get; set; }
        void SetWarpScene(Warp warp, Song warpMusic);
    }
}
