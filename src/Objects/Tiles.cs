/*
 * Manages a tileset grid and a selected tile index, placing copies of the selected tile into a
 * list of drawn tiles. Each placed tile stores its own source rectangle, computed from its tile
 * number and the grid size. Animated ranges rewrite the number and source rectangle of every
 * placed tile in their range, using total game time. DrawTiles renders the list with a tint chosen
 * by whether the tile is solid, and a depth chosen by tile number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tile = IronAxe.Objects.Tile;
using IronAxe.Animations;

namespace IronAxe.Objects
{
    public class Tiles
    {
        /// <summary>
        /// Frame ranges that UpdateAnimation cycles through.
        /// </summary>
        private readonly AnimatedTiles _animatedTiles = new AnimatedTiles();

        public Texture2D TilesSet;

        /// <summary>
        /// Grid size, cell size in pixels and the count of selectable tiles, all fixed at
        /// construction.
        /// </summary>
        private readonly int
            _dimensionsX,
            _dimensionsY,
            _frameWidth,
            _frameHeight,
            _tiles;

        /// <summary>
        /// Currently selected tile, kept within 0.._tiles-1 by PreviousTile and NextTile.
        /// </summary>
        private int _tileNumber = 0;

        public Rectangle SourceRectangle;

        public Vector2 Position = new Vector2(100, 100);

        public bool KeyReleased = true;

        public List<Tile> TilesDraw = new List<Tile>();

        public List<int> SolidTileNumbers = new List<int>();

        public List<int> WarpTileNumbers = new List<int>();

        public Rectangle WarpOffsetCollisionRectangle = new Rectangle();

        public bool Auto = false;

        /// <summary>
        /// Cell size uses integer division of the texture size. The lists passed in are stored by
        /// reference, not copied.
        /// </summary>
        public Tiles(Texture2D tilesSet, int dimensionsX, int dimensionsY, int tiles, List<int> solidTileNumbers, List<int> warpTileNumbers, Rectangle warpOffsetCollisionRectangle)
        {
            TilesSet = tilesSet;

            _dimensionsX = dimensionsX;
            _dimensionsY = dimensionsY;
            _frameWidth = tilesSet.Width / _dimensionsX;
            _frameHeight = tilesSet.Height / dimensionsY;
            _tiles = tiles;

            SourceRectangle.Width = _frameWidth;
            SourceRectangle.Height = _frameHeight;

            SetSourceRectangle();

            SolidTileNumbers = solidTileNumbers;

            WarpTileNumbers = warpTileNumbers;

            WarpOffsetCollisionRectangle = warpOffsetCollisionRectangle;
        }

        /// <summary>
        /// Index to cell. Example: 16 columns of 32x32 cells and tile 18 give X = 64, Y = 32.
        /// </summary>
        public void SetSourceRectangle()
        {
            SourceRectangle.X = _tileNumber % _dimensionsX * _frameWidth;
            SourceRectangle.Y = _tileNumber / _dimensionsX * _frameHeight;
        }

        /// <summary>
        /// Tiles placed this way take the Auto flag but never get the warp offset.
        /// </summary>
        public void AddTile(bool movable)
        {
            var tile = new Tile(new Rectangle {
                                                    Width = _frameWidth,
                                                    Height = _frameHeight,
                                                    X = _tileNumber %_dimensionsX * _frameWidth,
                                                    Y = _tileNumber /_dimensionsX * _frameHeight
                                                }, Position, _tileNumber, Color.White, movable, Position);
            if (Auto)
            {
                tile.Auto = true;
            }

            TilesDraw.Add(tile);
        }

        /// <summary>
        /// Always non-movable; warp tile numbers get the shared warp collision offset.
        /// </summary>
        public void AddTile()
        {
            var tile = new Tile(new Rectangle {
                                                    Width = _frameWidth,
                                                    Height = _frameHeight,
                                                    X = _tileNumber %_dimensionsX * _frameWidth,
                                                    Y = _tileNumber /_dimensionsX * _frameHeight
                                                }, Position, _tileNumber, Color.White, false, Position);

            if (WarpTileNumbers.Contains(_tileNumber))
            {
                tile.OffsetRectangle = WarpOffsetCollisionRectangle;
            }

            TilesDraw.Add(tile);
        }

        public void Reset()
        {
            _tileNumber = 0;
            SetSourceRectangle();
        }

        /// <summary>
        /// Wraps below 0 to the last tile; both steppers clear KeyReleased.
        /// </summary>
        public void PreviousTile()
        {
            if (--_tileNumber == -1)
            {
                _tileNumber = _tiles - 1;
            }
            SetSourceRectangle();
            KeyReleased = false;
        }

        public void NextTile()
        {
            if (++_tileNumber == _tiles)
            {
                _tileNumber = 0;
            }
            SetSourceRectangle();
            KeyReleased = false;
        }

        public void AddAnimation(int startFrame, int endFrame, double animationLength)
        {
            _animatedTiles.Tiles.Add(new AnimatedTile(startFrame, endFrame, animationLength));
        }

        /// <summary>
        /// Frames come from total game time, so every tile in a range shows the same frame.
        /// Example: range 10..13 over 400 ms has 100 ms per frame; at 1350 ms, 13.5 % 4 = 1.5,
        /// which truncates to 1, so tile 11.
        /// </summary>
        public void UpdateAnimation(GameTime gameTime)
        {
            if (_animatedTiles.Tiles.Count > 0)
            {
                foreach (var animatedTile in _animatedTiles.Tiles)
                {
                    int animationFrames = animatedTile.EndFrame - animatedTile.StartFrame + 1;
                    double frameLength = animatedTile.AnimationLength / animationFrames;
                    int elapsedFrames = (int)(gameTime.TotalGameTime.TotalMilliseconds / frameLength % animationFrames);
                    int tileNumber = animatedTile.StartFrame + elapsedFrames;

                    // Matching on the whole range, not only the start frame, keeps tiles selected
                    // after their number has been rewritten.
                    foreach (var tile in TilesDraw.Where(x => x.TileNumber >= animatedTile.StartFrame && x.TileNumber <= animatedTile.EndFrame))
                    {
                        if (tile != null)
                        {
                            tile.TileNumber = tileNumber;
                            var newSourceRectangle = tile.SourceRectangle;
                            newSourceRectangle.X = tileNumber % _dimensionsX * _frameWidth;
                            newSourceRectangle.Y = tileNumber / _dimensionsX * _frameHeight;
                            tile.SetSourceRectangle(newSourceRectangle);
                        }
                    }
                }
            }
        }

        public void DrawCurrentTile(SpriteBatch spriteBatch, Color fadeColor)
        {
            spriteBatch.Draw(TilesSet, Position, SourceRectangle, fadeColor);
        }

        /// <summary>
        /// Solid tiles take the background fade and the rest take the foreground fade.
        /// </summary>
        public void DrawTiles(SpriteBatch spriteBatch, Color fadeBG, Color fadeColor)
        {
            TilesDraw.ForEach(x =>
                            spriteBatch.Draw(TilesSet, x.Position, x.SourceRectangle, SolidTileNumbers.Contains(x.TileNumber) ? x.Fade(fadeBG) : x.Fade(fadeColor), 0f, Vector2.Zero, 1f, SpriteEffects.None, DepthLayer(x.TileNumber))
                             );
        }

        /// <summary>
        /// Tiles 1–3 get depth 0.002, tile 4 gets 0.001 and every other tile 0; depth affects order
        /// only when the batch sorts by depth.
        /// </summary>
        private float DepthLayer(int tileNumber)
        {
            switch (tileNumber)
            {
                case 1: return 0.002f;
                case 2: return 0.002f;
                case 3: return 0.002f;
                case 4: return 0.001f;
            }
            return 0;
        }
    }


}
