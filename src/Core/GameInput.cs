/*
 * Turns left-mouse input into press events for the current level and sends world hit tests to
 * interactive components. update runs once per frame. A press begins only when the camera ray does
 * not first hit a 2D Toolkit UI item. It continues on every held frame and ends on release, when
 * the pointer leaves the screen rectangle, or when input is disabled. Every press event passes the
 * camera ray origin as the position. doHitTest casts along +Z from a given point, may spawn bullet
 * holes, and notifies interactive components on the object it hits.
 */
using UnityEngine;
using System;
using ttCore;

namespace Core
{
    class GameInput
    {
        /// <summary>
        /// Singleton reference, assigned by the constructor.
        /// </summary>
        public static GameInput S = null;

        bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // Disabling input in the middle of a press ends that press at the current pointer
                // position, so the level is not left with an open press while input is off.
                if (!_enabled && _mousePressed)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Level.S.uiEndPress(ray.origin);
                    _mousePressed = false;
                }
            }
        }
        /// <summary>
        /// Captured once at construction, from the screen size at that moment.
        /// </summary>
        public Rect ScreenRect { get; private set; }
        bool _mousePressed = false;

        public GameInput()
        {
            S = this;
            Enabled = true;
            ScreenRect = new Rect(0, 0, Screen.width, Screen.height);

            // Pausing disables input and unpausing enables it again; termination disables it with
            // no later re-enable in this class.
            GameTime.OnGamePaused += (p) => Enabled = !p;
            GameTime.OnGameTerminating += () => this.Enabled = false;
        }

        public void update(float dt)
        {
            if (!this.Enabled)
                return;
            if (Level.S == null)
                return;

            if (_mousePressed)
            {
                // Leaving the screen rectangle ends the press and skips all button handling for
                // this frame.
                if (!ScreenRect.Contains(Input.mousePosition))
                {
                    if (_mousePressed)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        Level.S.uiEndPress(ray.origin);
                        _mousePressed = false;
                    }
                    return;
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                Camera camera = Camera.main;
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);

                bool hitTest = true;
                RaycastHit hit;
                // Only the first collider along the ray counts; if it carries a UI item, no press
                // is begun.
                if (Physics.Raycast(ray, out hit, camera.farClipPlane))
                {
                    if (hit.collider.gameObject.GetComponent<tk2dUIItem>() != null)
                        hitTest = false;
                }

                if (hitTest)
                {
                    Level.S.uiBeginPress(ray.origin);
                    _mousePressed = true;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (_mousePressed)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Level.S.uiPress(ray.origin);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_mousePressed)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    Level.S.uiEndPress(ray.origin);
                    _mousePressed = false;
                }
            }
        }

        public void doHitTest(Vector3 fromPosition, bool actorsOnly)
        {
            Camera camera = Camera.main;
            // The ray points along world +Z from the given position; the camera is used only for
            // its far clip distance.
            Ray ray = new Ray(fromPosition, Vector3.forward);
            
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, camera.farClipPlane))
            {
                GameObject go = hit.collider.gameObject;

                if (!actorsOnly && go.tag == "Holes")
                {
                    // z stays 1, and x and y come from HoleParams when present, so a surface
                    // without it gets a unit-scale hole.
                    Vector3 scale = Vector3.one;
                    HoleParams hp = go.GetComponent<HoleParams>();
                    if (hp != null)
                    {
                        scale.x = hp.scale.x;
                        scale.y = hp.scale.y;
                        scale.z = 1;
                    }

                    GameObject hole = GameManager.S.sfxManager.bulletHole(hit.point, scale);
                    if (hp != null && hole != null)
                    {
                        hp.addHole(hole);
                    }
                }

                // With actorsOnly set, no bullet hole is made and only objects carrying an Actor
                // get callbacks. For example, a Holes-tagged wall without an Actor produces
                // nothing.
                bool hitTest = !actorsOnly || (go.GetComponent<Actor>() != null);
                if (hitTest)
                {
                    IUserIntractive[] interactives = go.GetComponentsI<IUserIntractive>();
                    if (interactives != null)
                    {
                        foreach (IUserIntractive item in interactives)
                        {
                            // Components that are UI items never receive hit-test callbacks.
                            if (item is tk2dUIItem)
                                continue;

                            item.onHitTest(hit.point, GameManager.S.player.currentWeapon, go);
                        }
                    }
                }
            }
        }
    }
}
