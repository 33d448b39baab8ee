/*
 * Turns raw Android touch events into pinch-scale, horizontal-swipe and scroll callbacks on an
 * IListener. Callers forward each MotionEvent through one of the OnTouch overloads, which feeds it
 * to both a ScaleGestureDetector and a GestureDetector. Those detectors then call back into this
 * object, which relays the gesture to the listener.
 */
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Content;
using Java.Lang;
using Java.Interop;
using System;

namespace Normevia.Handlers.Reader.Controls.Android
{
    public class WebViewGestureDetector : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener, GestureDetector.IOnGestureListener
    {
        private ScaleGestureDetector _scaleDetector;
        private GestureDetector _gestureDetector;
        private IListener _listener;

        public WebViewGestureDetector(Context context, IListener listener)
        {
            _listener = listener;
            
            _scaleDetector    = new ScaleGestureDetector(context, this);
            _gestureDetector  = new GestureDetector(context, this);
        }

        public void OnTouch(object sender, View.TouchEventArgs e)
        {
            _scaleDetector.OnTouchEvent(e.Event);
            _gestureDetector.OnTouchEvent(e.Event);
            // Leaves the event unhandled, so the view itself still receives the touch.
            e.Handled = false;
        }

        /// <summary>
        /// Does the same feeding as above for callers that hold a bare MotionEvent.
        /// </summary>
        public void OnTouch(MotionEvent e)
        {
            _scaleDetector.OnTouchEvent(e);
            _gestureDetector.OnTouchEvent(e);
        }

        public bool OnScale(ScaleGestureDetector detector) {
            _listener?.OnScale(detector.ScaleFactor);
            // Returning false tells the detector the event was not consumed, so the ScaleFactor it
            // reports keeps accumulating from the last consumed event instead of resetting on each
            // move.
            return false;
        }

        public bool OnScaleBegin(ScaleGestureDetector detector) {
            _listener.OnScaleBegin(detector.ScaleFactor);
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector detector) {
            _listener.OnScaleEnd(detector.ScaleFactor);
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
            if (e1 == null || e2 == null) {
                return false;
            }
            
            // Multi-finger movement is left to the scale detector, so pinches are never reported
            // as swipes.
            if (e1.PointerCount > 1 || e2.PointerCount > 1) {
                return false;
            }
            
            try {
                // A swipe needs more than 100 px of horizontal travel and a speed above 800 px/s;
                // for example, moving from x 500 to x 350 at -900 px/s travels 150 px and raises a
                // left swipe.
                if (e1.GetX() - e2.GetX() > 100 && System.Math.Abs(velocityX) > 800) {
                    _listener?.OnSwipeLeftEvent();
                    return false;
                } else if (e2.GetX() - e1.GetX() > 100 && System.Math.Abs(velocityX) > 800) {
                    _listener?.OnSwipeRightEvent();
                    return false;
                }
            } catch (System.Exception) { 
                // nothing
            }
            
            return true;
        }

        public bool OnDown(MotionEvent e) {
            return false;
        }

        public void OnLongPress(MotionEvent e) {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) {
            _listener?.OnContentScrollEvent(distanceX, distanceY);
            return false;
        }

        public void OnShowPress(MotionEvent e) {
        }

        public bool OnSingleTapUp(MotionEvent e) {
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _scaleDetector.Dispose();
            _gestureDetector.Dispose();
        }

        public interface IListener
        {
            void OnSwipeRightEvent();
            void OnSwipeLeftEvent();
            void OnScale(float factor);
            void OnScaleBegin(float factor);
            void OnScaleEnd(float factor);
            void OnContentScrollEvent(double h, double v);
        }
    }
}
