/*
 * Builds a booth tile for a CocosSharp scene: a background sprite picked by the spec's dimensions,
 * with the spec's key drawn over it. The constructor creates both nodes, lists them and bakes them
 * once into a render texture. After that, the node's only child is the texture's sprite, so later
 * changes to the sprite or label are not drawn.
 */
using System;
using System.Collections.Generic;
using CocosSharp;
using Norvezo.Controls;
using Norvezo.Controls.Cocos;
using Norvezo.Util;
using Color = Xamarin.Forms.Color;


namespace Norvezo.Controls.Cocos
{
    public class BoothEntity : CCNode
    {
        CCRenderTexture renderTexture;

        CCSprite background; 
        CCLabel key;


        BoothSpec spec;
        /// <summary>
        /// Nodes drawn into the texture in the order they were added, so the key label lands on top
        /// of the background.
        /// </summary>
        List<CCNode> visualComponents = new List<CCNode>();

        public BoothEntity(BoothSpec spec)
        {
            this.spec = spec;
            CreateBackground();
            CreateKeyLabel();
            AddComponentsToList();
            CreateRenderTexture();

        }

        private void CreateBackground()
        {
            background = new CCSprite("sprites/booth_" + spec.SpriteDimens);
            background.IsAntialiased = false;
            background.AnchorPoint = CCPoint.Zero;
        }

        private void CreateKeyLabel()
        {
            key = new CCLabel(spec.Key, "Arial", 12, CCLabelFormat.SystemFont);
            key.AnchorPoint = CCPoint.AnchorMiddle;
            key.Color = CCColor3B.Black;
        }

        private void AddComponentsToList()
        {
            visualComponents.Add(background);
            visualComponents.Add(key);
        }
 
        private void CreateRenderTexture()
        {
            Console.WriteLine("COUNT++");
            try
            {
                foreach (var component in visualComponents)
                {
                    AddChild(component);
                }

                var contentSize = background.ContentSize;
                // The texture has twice the resolution of the content: a 64x32 background gets a
                // 128x64 pixel texture, while the content size stays 64x32.
                var textureSize = background.ContentSize * 2;
                renderTexture = new CCRenderTexture(contentSize, textureSize, CCSurfaceFormat.Color, CCDepthFormat.None, CCRenderTargetUsage.DiscardContents);
                renderTexture.Begin();
                this.Visit();
                renderTexture.End();


                foreach (var component in visualComponents)
                {
                    RemoveChild(component);

                }

                AddChild(renderTexture.Sprite);
                renderTexture.Sprite.AnchorPoint = CCPoint.AnchorLowerLeft;
            }
            catch (Exception ex)
            {
                // If any step throws, the message is logged and the node keeps whatever children
                // were attached at that moment.
                Console.WriteLine(ex.Message);
            }

        }
    }
}
