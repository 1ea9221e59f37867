/*
 * Turns a ListBox into a ring of items. CarouselControl wraps each data item in a CarouselItem and
 * turns selection, mouse wheel, clicks and Move commands into a target angle on the CarouselPanel
 * found in its template. The panel never jumps to that target: a change of its public Angle starts
 * a keyframe animation of a private InternalAngle, and each animated frame remeasures and
 * rearranges the children. During arrange, each child's fixed slot angle (slots are spaced evenly
 * around the circle) is compared with InternalAngle and projected through a tilted perspective
 * camera. That projection gives the child's position, z-order, scale and opacity, and the end of
 * each animation raises the bubbling RotationEnded event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace CarouselControl
{
    /// <summary>
    /// A ListBox styled as a Carousel User Interface
    /// </summary>
    [TemplatePart(Name = "PART_CarouselPanel", Type = typeof(CarouselPanel))]
    public class CarouselControl : ListBox
    {
        #region Private Members
        /// <summary>
        /// Template part looked up in OnApplyTemplate. It stays null before the template is applied
        /// or when the template has no CarouselPanel of that name, and every angle-updating method
        /// returns early while it is null.
        /// </summary>
        private CarouselPanel panel;
        #endregion

        #region Public Fields
        /// <summary>
        /// Defaults to 360 degrees, a full ring. The methods of this class never read DisplayArc or
        /// VerticalShift; they are only stored on the control.
        /// </summary>
        public static readonly DependencyProperty DisplayArcProperty = 
            DependencyProperty.Register("DisplayArc", typeof(double), typeof(CarouselControl),
            new PropertyMetadata(360.0));

        /// <summary>
        /// Registered without metadata, so it defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty VerticalShiftProperty =
            DependencyProperty.Register("VerticalShift", typeof(double), typeof(CarouselControl));

        /// <summary>
        /// Defaults to false. It is read only in OnItemsChanged.
        /// </summary>
        public static readonly DependencyProperty AutoSelectProperty =
            DependencyProperty.Register("AutoSelect", typeof(bool), typeof(CarouselControl));

        /// <summary>
        /// Defaults to false. The wheel and Move command handlers check it to choose between
        /// changing SelectedIndex and turning the panel directly without touching the selection.
        /// </summary>
        public static readonly DependencyProperty SelectOnRotateProperty =
            DependencyProperty.Register("SelectOnRotate", typeof(bool), typeof(CarouselControl));

        /// <summary>
        /// This and the two header properties below are copied onto each container once, in
        /// PrepareContainerForItemOverride, not bound. Changing them later does not reach
        /// containers that already exist.
        /// </summary>
        public static readonly DependencyProperty ItemHeaderTemplateProperty =
            DependencyProperty.Register("ItemHeaderTemplate", typeof(DataTemplate), typeof(CarouselControl));

        public static readonly DependencyProperty ItemHeaderTemplateSelectorProperty =
            DependencyProperty.Register("ItemHeaderTemplateSelector", typeof(DataTemplateSelector), typeof(CarouselControl));

        public static readonly DependencyProperty ItemHeaderStringFormatProperty =
            DependencyProperty.Register("ItemHeaderStringFormat", typeof(string), typeof(CarouselControl));

        #endregion

        #region Constructors
        /// <summary>
        /// Static constructor
        /// </summary>
        static CarouselControl()
        {
            // Makes WPF look up the theme style keyed by this type instead of inheriting the
            // ListBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CarouselControl), new FrameworkPropertyMetadata(typeof(CarouselControl)));
        }

        /// <summary>
        /// CarouselControl Constructor
        /// </summary>
        public CarouselControl()
        {
            // Hooks the Move commands to the selection-stepping handlers.
            RegisterNavigationCommands();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get or sets the display arc of the carousel in degrees
        /// </summary>
        public double DisplayArc
        {
            get { return (double)(GetValue(DisplayArcProperty)); }
            set { SetValue(DisplayArcProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertical shift of the items of the carousel
        /// </summary>
        public double VerticalShift
        {
            get { return (double)(GetValue(VerticalShiftProperty)); }
            set { SetValue(VerticalShiftProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the first item is selected automatically when items change and nothing is selected
        /// </summary>
        public bool AutoSelect
        {
            get { return (bool)(GetValue(AutoSelectProperty)); }
            set { SetValue(AutoSelectProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether rotating changes the selected item
        /// If set to false, you can still use left/right arrows to update selection
        /// </summary>
        public bool SelectOnRotate
        {
            get { return (bool)(GetValue(SelectOnRotateProperty)); }
            set { SetValue(SelectOnRotateProperty, value); }
        }

        public DataTemplate ItemHeaderTemplate
        {
            get { return (DataTemplate)(GetValue(ItemHeaderTemplateProperty)); }
            set { SetValue(ItemHeaderTemplateProperty, value); }
        }

        public DataTemplateSelector ItemHeaderTemplateSelector
        {
            get { return (DataTemplateSelector)(GetValue(ItemHeaderTemplateSelectorProperty)); }
            set { SetValue(ItemHeaderTemplateSelectorProperty, value); }
        }

        public string ItemHeaderStringFormat
        {
            get { return (string)(GetValue(ItemHeaderStringFormatProperty)); }
            set { SetValue(ItemHeaderStringFormatProperty, value); }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Checks if an item is a container
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <returns>True if the item is a CarouselItem which is a container</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already CarouselItem instances are placed in the panel as they are;
            // anything else gets a container from GetContainerForItemOverride.
            return item is CarouselItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CarouselItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base call sets up the normal ListBoxItem content before the header values are
            // copied on top.
            base.PrepareContainerForItemOverride(element, item);
            CarouselItem container = element as CarouselItem;

            // Containers of any other type keep only the base preparation and get no click
            // handler.
            if (container == null)
            {
                return;
            }

            // The header is the data item itself, so the header template renders the same object
            // as the content.
            container.Header = item;
            container.HeaderTemplateSelector = ItemHeaderTemplateSelector;
            container.HeaderTemplate = ItemHeaderTemplate;
            container.HeaderStringFormat = ItemHeaderStringFormat;
            
            // A Preview handler runs before the item's own mouse-down handling. So IsSelected in
            // OnItemLeftMouseDown still shows the state from before the click.
            container.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.OnItemLeftMouseDown);

        }

        /// <summary>
        /// Called when the template has been applied
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The "as" cast leaves panel null when the part is missing or has another type.
            panel = this.GetTemplateChild("PART_CarouselPanel") as CarouselPanel;
        }

        /// <summary>
        /// Called when the selection is changed.
        /// Updates the carousel panel angle to show the selected item.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Any selection change, from code, binding, keyboard or click, rotates the ring to the
            // new selected item.
            UpdatePanelAngleToSelection();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Only acts when AutoSelect is on, nothing is selected and there is at least one item.
            // Setting SelectedIndex here also raises OnSelectionChanged.
            if (this.SelectedIndex == -1 && this.Items.Count > 0 && AutoSelect)
            {
                //If nothing is selected and Item count is greater than 0, select the first item
                this.SelectedIndex = 0;
            }
            // Runs even without a selection change, because inserting or removing items shifts the
            // selected item's index and the item count, and so its angle.
            UpdatePanelAngleToSelection();
        }


        /// <summary>
        /// Called if the mouse wheel is scrolled
        /// Updates the carousel to reflect movement
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // Without this guard the wrap-around loops below would never end with a count of zero,
            // and the angle division would be by zero.
            if (this.Items.Count == 0)
            {
                return;
            }

            //Delta is a factor of 120
            //The remainder will be -/+ 120, or 0 if it is a factor of 120
            int remainder = 0;
            // Integer division would drop a partial notch, so any delta that is not a whole
            // multiple of 120 gets one extra notch away from zero. For example, 60 gives
            // (60+120)/120 = 1, -60 gives (-180)/120 = -1, and 180 gives 300/120 = 2.
            if (e.Delta % 120 != 0)
            {
                remainder = (e.Delta > 0) ? 120 : -120;
            }

            if (SelectOnRotate)
            {
                // Steps the selection by whole notches. With 5 items, index 4 and delta 120, this
                // gives 5, which wraps to 0; index 0 with delta -240 gives -2, which wraps to 3.
                int newIndex = SelectedIndex + ((e.Delta + remainder) / 120);

                while (newIndex < 0)
                {
                    //Ensure that newIndex is within index bounds
                    newIndex += this.Items.Count;
                }

                while (newIndex > this.Items.Count - 1)
                {
                    newIndex -= this.Items.Count;
                }

                this.SelectedIndex = newIndex;
            }
            else
            {
                //120 = one click backwards
                double newAngle = (((e.Delta + remainder) / 120) * Math.PI * 2) / this.Items.Count;
                // The notch count is an integer before it is multiplied, so one notch of 120 with
                // 4 items turns the panel by 2π/4 = π/2 radians relative to its current angle.
                UpdatePanelAngle(newAngle);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Registers commands
        /// </summary>
        private void RegisterNavigationCommands()
        {
            // Instance bindings apply to this CarouselControl only. MoveLeft and MoveUp go to
            // SelectNextItem; MoveRight and MoveDown go to SelectPreviousItem.
            CommandBinding leftNavigation = new CommandBinding(ComponentCommands.MoveLeft, SelectNextItem);
            this.CommandBindings.Add(leftNavigation);
            CommandBinding rightNavigation = new CommandBinding(ComponentCommands.MoveRight, SelectPreviousItem);
            this.CommandBindings.Add(rightNavigation);
            CommandBinding downNavigation = new CommandBinding(ComponentCommands.MoveDown, SelectPreviousItem);
            this.CommandBindings.Add(downNavigation);
            CommandBinding upNavigation = new CommandBinding(ComponentCommands.MoveUp, SelectNextItem);
            this.CommandBindings.Add(upNavigation);
            
        }

        /// <summary>
        /// Selects the next item left
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectNextItem(object sender, ExecutedRoutedEventArgs e)
        {
            // An empty list has nothing to select, and the angle step below would divide by zero.
            if (this.Items.Count == 0)
            {
                return;
            }

            if (SelectOnRotate)
            {
                // With no selection (-1) this selects index 0; from the last index it wraps to 0.
                int newIndex = SelectedIndex + 1;
                
                while (newIndex > this.Items.Count - 1)
                {
                    //Ensure that newIndex is within index bounds
                    newIndex -= this.Items.Count;
                }

                this.SelectedIndex = newIndex;
            }
            else
            {
                // Turns by exactly one slot without changing selection; with 4 items that is π/2.
                double newAngle = (2 * Math.PI) / this.Items.Count;
                UpdatePanelAngle(newAngle);
            }
        }

        /// <summary>
        /// Selects the previous item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectPreviousItem(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.Items.Count == 0)
            {
                return;
            }

            if (SelectOnRotate)
            {
                // Selecting 0 first makes the step below wrap to the last item, so with 3 items
                // and no selection the result is index 2.
                if (SelectedIndex == -1)
                {
                    this.SelectedIndex = 0;
                }

                int newIndex = SelectedIndex - 1;

                while (newIndex < 0)
                {
                    //Ensure that newIndex is within index bounds
                    newIndex += this.Items.Count;
                }

                this.SelectedIndex = newIndex;
            }
            else
            {
                // Same slot size as SelectNextItem, in the opposite direction.
                double newAngle = (-2 * Math.PI) / this.Items.Count;
                UpdatePanelAngle(newAngle);
            }
        }

        /// <summary>
        /// Raised when an item is clicked
        /// Handles selection of a child when the carousel item is clicked
        /// </summary>
        /// <param name="sender">The CarouselItem that was clicked</param>
        /// <param name="e"></param>
        private void OnItemLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only CarouselItem senders are handled; the handler is attached only to such
            // containers.
            CarouselItem item = sender as CarouselItem;

            if (item == null)
            {
                return;
            }

            // Clicking the item that is already selected changes no selection, so nothing else
            // would re-centre it. Clicks on other items select them through normal ListBox
            // handling, and OnSelectionChanged rotates the ring.
            if (item.IsSelected)
            {
                UpdatePanelAngleToSelection();
            }
        }

        /// <summary>
        /// Updates the panel angle to show the selected item
        /// </summary>
        private void UpdatePanelAngleToSelection()
        {
            // Called from selection, item and click handlers that may run before the template is
            // applied.
            if (panel == null)
            {
                return;
            }

            // With nothing selected there is no target angle. Re-arranging only updates the
            // highlight state of the items.
            if (SelectedItem == null)
            {
                panel.InvalidateArrange();
                return;
            }

            // Maps the selected item's position to a fraction of a turn. IndexOf returns the first
            // match, so with duplicate items the first copy's slot is used. For example, index 1
            // of 4 gives 0.25 and an angle of π/2. Results lie in [0, 2π).
            double newValue = (double)(this.Items.IndexOf(this.SelectedItem)) / (double)(this.Items.Count);
            double oldValue = panel.Angle;
            double newAngle = newValue * Math.PI * 2;
            // A dependency property raises its change callback only when the value really changes.
            // When the angle is already right, no animation or layout would follow, so it is
            // triggered by hand here. The comparison is exact double equality.
            if (oldValue == newAngle)
            {
                //If the panel angle will not change, but the SelectedItem property was updated,
                //call invalidate arrange to show new highlight
                panel.InvalidateArrange();

                //Since we're doing this little bit of extra work, 
                //we also have to push an update to the SelectedItem binding
                System.Windows.Data.BindingExpression selectedItemBinding = this.GetBindingExpression(Selector.SelectedItemProperty);
                if (selectedItemBinding != null)
                {
                    // Pushes the current SelectedItem to the binding source, which an ordinary
                    // two-way update may not have done in this path.
                    selectedItemBinding.UpdateSource();
                }
                return;
            }

            //Set the angle to the new angle
            panel.Angle = newAngle;
        }

        /// <summary>
        /// Turns the panel by a relative amount and keeps the stored angle between -π and π. For
        /// example, 3.0 + π/2 ≈ 4.571 wraps to about -1.712. OnAngleChanged then takes the shorter
        /// way round.
        /// </summary>
        private void UpdatePanelAngle(double angleDelta)
        {
            if (panel == null)
            {
                return;
            }

            double oldValue = panel.Angle;
            double newAngle = oldValue + angleDelta;

            while (newAngle > Math.PI)
            {
                newAngle -= 2 * Math.PI;
            }

            while (newAngle < -Math.PI)
            {
                newAngle += 2 * Math.PI;
            }

            // The comparison uses the wrapped value. With one item, a step of 2π from angle 0
            // wraps back to exactly 0, so only a re-arrange happens.
            if (panel.Angle == newAngle)
            {
                panel.InvalidateArrange();
                return;
            }

            panel.Angle = newAngle;
        }
        #endregion
    }

    /// <summary>
    /// A ListBoxItem styled as a CarouselControlItem
    /// </summary>
    public class CarouselItem : ListBoxItem
    {
        #region Public Fields
        /// <summary>
        /// DependencyProperty for Header
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = 
            DependencyProperty.Register("Header", typeof(object), typeof(CarouselItem));

        /// <summary>
        /// DependencyProperty for HeaderTemplate
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(CarouselItem));

        /// <summary>
        /// DependencyProperty for HeaderTemplateSelector
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateSelectorProperty =
            DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(CarouselItem));

        /// <summary>
        /// DependencyProperty for HeaderStringFormat
        /// </summary>
        public static readonly DependencyProperty HeaderStringFormatProperty =
            DependencyProperty.Register("HeaderStringFormat", typeof(string), typeof(CarouselItem));

        #endregion

        #region Constructors
        /// <summary>
        /// Static constructor
        /// </summary>
        static CarouselItem()
        {
            // Makes WPF use the theme style keyed by CarouselItem instead of the ListBoxItem
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CarouselItem), new FrameworkPropertyMetadata(typeof(CarouselItem)));
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the header of the carousel item
        /// </summary>
        public object Header
        {
            // Set to the data item by CarouselControl when the container is prepared.
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the header template of the carousel item
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)(GetValue(HeaderTemplateProperty)); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the header template selector of the carousel item
        /// </summary>
        public DataTemplateSelector HeaderTemplateSelector
        {
            get { return (DataTemplateSelector)(GetValue(HeaderTemplateSelectorProperty)); }
            set { SetValue(HeaderTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the header string format of the carousel item
        /// </summary>
        public string HeaderStringFormat
        {
            get { return (string)(GetValue(HeaderStringFormatProperty)); }
            set { SetValue(HeaderStringFormatProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Lays out CarouselItem children on a projected ellipse. The public Angle is the target, the
    /// animated InternalAngle drives layout, and each child keeps a fixed slot angle in a private
    /// attached property.
    /// </summary>
    public class CarouselPanel : System.Windows.Controls.Panel
    {
        #region Private Constants
        /// <summary>
        /// The magic constant "C" of the layout calculations
        /// </summary>
        const int ASPECT_FACTOR = 100;
        #endregion

        #region Private Fields
        /// <summary>
        /// Largest desired size of any child seen by MeasureOverride. It is carried across passes,
        /// is never reset, and only grows here. ArrangeOverride subtracts it from the final width
        /// to get the ring radius.
        /// </summary>
        Size maxChildSize;
        /// <summary>
        /// CarouselItem children in the order they were added. Their position in this list fixes
        /// their slot angle, and only these children are arranged.
        /// </summary>
        List<CarouselItem> realChildrenList = new List<CarouselItem>();
        /// <summary>
        /// Camera tilt in degrees, derived in MeasureOverride from the ratio of free height to free
        /// width.
        /// </summary>
        double tiltAngle;
        /// <summary>
        /// Distance of the camera from the ring centre, in units of the ring radius. It is
        /// recomputed only in UpdateChildrenAngles, so a later DisplayArc change takes effect only
        /// when children are added or removed.
        /// </summary>
        double focalDistance = 1;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// The angle around the carousel that is rendered
        /// </summary>
        public static readonly DependencyProperty AngleProperty = 
            DependencyProperty.Register("Angle", typeof(double), typeof(CarouselPanel), 
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnAngleChanged));

        /// <summary>
        /// Setting this does not move items directly. OnAngleChanged animates InternalAngle toward
        /// the new value, and layout reads InternalAngle.
        /// </summary>
        public double Angle
        {
            get { return (double)(GetValue(AngleProperty)); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Called when the Angle dependency property changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnAngleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for CarouselPanel, so the null case is just a guard.
            CarouselPanel panel = sender as CarouselPanel;

            if (panel == null)
            {
                return;
            }

            // The values are stored angles, which may differ by more than π even when the items
            // are close on the ring.
            double oldAngle = (double)(e.OldValue);
            double newAngle = (double)(e.NewValue);

            //Move the oldAngle "into range" of newAngle
            while ((newAngle - oldAngle) > Math.PI)
            {
                // Shifts the start by whole turns until the difference lies in (-π, π], so the
                // ring turns the short way. For example, old 0.2 and new 6.0 differ by 5.8; the
                // start becomes 6.483 and the ring turns back by about 0.483.
                oldAngle += 2 * Math.PI;
            }

            while ((newAngle - oldAngle) <= -Math.PI)
            {
                oldAngle -= 2 * Math.PI;
            }

            //The distance between the angles is equal to the time it takes to animate
            double animationTime = Math.Min((Math.Abs(newAngle - oldAngle) / Math.PI), 1);

            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();

            // Short turns get a second control point near 1, and turns near half a circle get one
            // near 0, so the easing changes with the distance. A 500 ms turn uses (0.25, 0, 0.5,
            // 1).
            KeySpline animationSpline = new KeySpline(0.25, 0.0, 1 - animationTime, 1.0);
            // The start frame pins the animation to the shifted old angle at time zero, so the new
            // animation does not start from a later animated value.
            DiscreteDoubleKeyFrame startKeyFrame = new DiscreteDoubleKeyFrame(oldAngle, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)));
            SplineDoubleKeyFrame endKeyFrame = new SplineDoubleKeyFrame(newAngle, 
                KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds((animationTime * 1000))), animationSpline);
            animation.KeyFrames.Add(startKeyFrame);
            animation.KeyFrames.Add(endKeyFrame);
            // Raised only when the animation runs to completion, as a bubbling event from the
            // panel, so ancestors such as the control can listen for it.
            animation.Completed += (object o, EventArgs eArgs) =>
            {
                RoutedEventArgs rea = new RoutedEventArgs(CarouselPanel.RotationEndedEvent);
                panel.RaiseEvent(rea);
            };

            // Replaces any running InternalAngle animation. InternalAngle affects measure, so
            // every frame triggers a new measure and arrange.
            panel.BeginAnimation(CarouselPanel.InternalAngleProperty, animation);
        }

        /// <summary>
        /// DependencyProperty for DisplayArc
        /// </summary>
        public static readonly DependencyProperty DisplayArcProperty = 
            DependencyProperty.Register("DisplayArc", typeof(double), typeof(CarouselPanel));

        /// <summary>
        /// Arc in degrees over which the ring is spread. Registered without a default, so it is 0.0
        /// unless set. It compresses slot angles in ArrangeOverride, divides the z-index in
        /// GetIndexFromAngle, and scales focalDistance.
        /// </summary>
        public double DisplayArc
        {
            get { return (double)(GetValue(DisplayArcProperty)); }
            set { SetValue(DisplayArcProperty, value); }
        }

        /// <summary>
        /// DependencyProperty for VerticalShift
        /// </summary>
        public static readonly DependencyProperty VerticalShiftProperty =
            DependencyProperty.Register("VerticalShift", typeof(double), typeof(CarouselPanel));

        /// <summary>
        /// Defaults to 0.0. ArrangeOverride multiplies it by the radius to lift items on one side
        /// of the ring.
        /// </summary>
        public double VerticalShift
        {
            get { return (double)(GetValue(VerticalShiftProperty)); }
            set { SetValue(VerticalShiftProperty, value); }
        }

        /// <summary>
        /// Animated copy of Angle that layout uses. It is private, and the animation started in
        /// OnAngleChanged is its only writer here.
        /// </summary>
        private static readonly DependencyProperty InternalAngleProperty =
            DependencyProperty.Register("InternalAngle", typeof(double), typeof(CarouselPanel),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Read-only accessor; the value comes from the running animation, or 0.0 when there is
        /// none.
        /// </summary>
        private double InternalAngle
        {
            get { return (double)(GetValue(InternalAngleProperty)); }
        }

        /// <summary>
        /// Slot angle of each child in radians, attached as a private read-only property. It is
        /// null until UpdateChildrenAngles has assigned it.
        /// </summary>
        private static readonly DependencyPropertyKey ChildAnglePropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("ChildAngle", typeof(double?), typeof(CarouselPanel),
            new PropertyMetadata());

        private static double? GetChildAngle(FrameworkElement elem)
        {
            return (double?)(elem.GetValue(ChildAnglePropertyKey.DependencyProperty));
        }

        private static void SetChildAngle(FrameworkElement elem, double value)
        {
            // Setting through the key is what allows writing a read-only attached property.
            elem.SetValue(ChildAnglePropertyKey, value);
        }

        /// <summary>
        /// Holds each child's ScaleTransform. The change callback installs it as the child's
        /// RenderTransform, and ArrangeOverride then edits the same object in place.
        /// </summary>
        private static readonly DependencyPropertyKey TransformPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("Transform", typeof(ScaleTransform), typeof(CarouselPanel),
            new PropertyMetadata(OnChildTransformChanged));

        private static ScaleTransform GetTransform(FrameworkElement elem)
        {
            return (ScaleTransform)(elem.GetValue(TransformPropertyKey.DependencyProperty));
        }

        private static void SetTransform(FrameworkElement elem, ScaleTransform value)
        {
            elem.SetValue(TransformPropertyKey, value);
        }

        private static void OnChildTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement fElem = sender as FrameworkElement;
            ScaleTransform st = e.NewValue as ScaleTransform;

            if (fElem == null)
            {
                return;
            }

            // Clearing the attached value also removes the render transform.
            if (st == null)
            {
                fElem.RenderTransform = null;
                return;
            }

            // A centre origin makes the item scale about its own middle, so enlarging it does not
            // shift its placement.
            fElem.RenderTransformOrigin = new Point(0.5, 0.5);
            fElem.RenderTransform = st;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised when the rotation has ended
        /// </summary>
        public static readonly RoutedEvent RotationEndedEvent =
            EventManager.RegisterRoutedEvent("RotationEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CarouselPanel));
        /// <summary>
        /// Raised on this panel by the completion handler in OnAngleChanged.
        /// </summary>
        public event RoutedEventHandler RotationEnded
        {
            add { AddHandler(RotationEndedEvent, value); }
            remove { RemoveHandler(RotationEndedEvent, value); }
        }
        #endregion

        #region Overrides
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Removal is handled first and returns. Only CarouselItems are tracked; other visuals
            // are ignored.
            CarouselItem child = visualRemoved as CarouselItem;
            if (child != null)
            {
                realChildrenList.Remove(child);
                UpdateChildrenAngles();
                return;
            }

            CarouselItem addedChild = visualAdded as CarouselItem;
            if (addedChild == null)
            {
                return;
            }
            // A new item is placed at its item index (or appended), gets its scale transform, and
            // all slot angles are spaced again for the new count.
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            int insertIndex = (owner == null) ? -1 : owner.ItemContainerGenerator.IndexFromContainer(addedChild);
            if (insertIndex < 0 || insertIndex > realChildrenList.Count)
            {
                realChildrenList.Add(addedChild);
            }
            else
            {
                realChildrenList.Insert(insertIndex, addedChild);
            }
            CreateChildLayoutTransform(addedChild);
            UpdateChildrenAngles();
        }

        /// <summary>
        /// Creates a layout transform for a child.  Called when the child is added.
        /// </summary>
        /// <param name="element">The child to create a layout transform for</param>
        private void CreateChildLayoutTransform(FrameworkElement element)
        {
            // Each child gets its own transform, because ArrangeOverride changes its scale on
            // every pass.
            ScaleTransform transform = new ScaleTransform();
            SetTransform(element, transform);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // With unbounded space there is no size to fit a ring into. The panel reports zero
            // size and skips measuring its children.
            if (Double.IsInfinity(availableSize.Width) || Double.IsInfinity(availableSize.Height))
            {
                return new Size();
            }

            Size output = new Size();

            for (int i = 0; i < InternalChildren.Count; i++)
            {
                UIElement child = InternalChildren[i];
                // Each child may use the whole available size; only the largest width and height
                // are kept.
                child.Measure(availableSize);

                maxChildSize.Height = Math.Max(maxChildSize.Height, child.DesiredSize.Height);
                maxChildSize.Width = Math.Max(maxChildSize.Width, child.DesiredSize.Width);
            }

            // The panel asks for the space left after one largest item.
            output.Width = Math.Max(0, availableSize.Width - maxChildSize.Width);
            output.Height = Math.Max(0, availableSize.Height - maxChildSize.Height);

            // Tilt in degrees from the ratio of free height to free width. For example, 800x400
            // available with a largest child of 200x100 leaves 600x300, and asin(0.5) gives 30
            // degrees.
            tiltAngle = (output.Width > 0) ? (Math.Asin(Math.Min(output.Height / output.Width, 1)) * 180) / Math.PI : 0;
            
            return output;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Items are placed around the centre of the final size.
            double centerY = finalSize.Height * 0.5;
            double centerX = finalSize.Width * 0.5;
            
            //Radius for the final ellipse
            //Since I'm using an ellipse, this is the "top view" of the ellipse
            double width = (finalSize.Width - maxChildSize.Width) / 2;

            // Walks realChildrenList, not InternalChildren, so non-CarouselItem children are
            // measured but never arranged here.
            for (int i = 0; i < realChildrenList.Count; i++)
            {
                CarouselItem child = realChildrenList[i];
                double? angle = GetChildAngle(child);

                // Children without a slot angle are arranged into an empty rectangle at the
                // origin.
                if (angle == null)
                {
                    child.Arrange(new Rect());
                    continue;
                }

                double childAngle = (double)angle;
                // Converted per child from the DisplayArc degrees. At 360 the factor below is 1;
                // at 180, a child π/2 ahead of InternalAngle is drawn only π/4 ahead.
                double displayArc = DegreesToRadians(this.DisplayArc);

                //Calculate what the angle would be without stretching
                //This basically gets us a base angle for the internal angle
                double rawOutputAngle = ((NormalizeAngle((childAngle - InternalAngle), Math.PI, -Math.PI) * displayArc) / (2 * Math.PI)) + InternalAngle;

                double distance;
                // Returns the child's offset from the centre in pixels. It also returns a depth
                // value: 1 for the item facing the camera and -1 for the item behind, when the
                // tilt is zero.
                Point childPosition = ProjectAngle(rawOutputAngle, width, out distance);

                // Moves the projected offset into panel coordinates.
                childPosition.Offset(centerX, centerY);
                // Uses half of the relative angle in (-π, π]. Its sine is negative on one side of
                // the ring and is clamped to 0 there, so only the other side is lifted. An item
                // half a turn away rises by VerticalShift times the radius.
                childPosition.Offset(0, Math.Max(Math.Sin(NormalizeAngle((childAngle - InternalAngle), Math.PI, -Math.PI) / 2), 0) * -this.VerticalShift * (width));
                
                // Items closer to the camera get a higher z-index, so they draw on top.
                Panel.SetZIndex(child, GetIndexFromAngle(distance));

                ScaleTransform st = GetTransform(child);
                // The selected item gets the highlight only while it is within 0.1 radian of the
                // front. It stays normal while the ring is still turning toward it.
                if (child.IsSelected && Math.Abs(rawOutputAngle - InternalAngle) < 0.1)
                {
                    // Enlarges the front selected item to 1.2 times its size and raises it by a
                    // fifth of its desired height.
                    st.ScaleX = st.ScaleY = 1.2;
                    childPosition.Offset(0, child.DesiredSize.Height * -0.2);
                }
                else
                {
                    // Other items shrink with depth. With zero tilt and a camera distance of 7.25,
                    // the front item gets 1 and the back item gets 6.25/8.25 ≈ 0.76.
                    st.ScaleX = st.ScaleY = NormalizeDistanceToCamera(distance);
                }
                // Opacity always follows depth, even for the enlarged selected item.
                child.Opacity = NormalizeDistanceToCamera(distance);

                // Places the child at its desired size, centred on the computed point.
                child.Arrange(GetRectFromCenter(childPosition, child.DesiredSize));
            }

            return finalSize;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Projects the angle from 3D space to 2D space
        /// </summary>
        private Point ProjectAngle(double angle, double radius, out double distance)
        {
            // Point on the unit circle in the horizontal XZ plane for this angle.
            double x = Math.Sin(angle);
            double y = 0;
            double z = Math.Cos(angle);

            // Camera distance from the centre, in units of the ring radius.
            double D = this.focalDistance;
            double focalRadian = DegreesToRadians(tiltAngle);
            // The camera orbits with the animated angle, so the item at InternalAngle always faces
            // it.
            double AngleRadian = InternalAngle;

            Vector3D P = new Vector3D(x, y, z);   //P(x, y, z)
            // Camera position before the camera is tilted and turned.
            Vector3D F = new Vector3D(0, 0, D);   //F(0, 0, D), Focus point

            //Create matrix rotation transformation around X axis
            RotateTransform3D matrix3 = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1, 0, 0), -focalRadian * 180 / Math.PI));

            //Create matrix rotation transformation around Y axis
            RotateTransform3D matrix1 = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 1, 0), AngleRadian * 180 / Math.PI));
            // The inverse of the two rotations below takes the camera-to-point vector back into
            // camera space.
            RotateTransform3D matrix2 = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 1, 0), -AngleRadian * 180 / Math.PI));

            RotateTransform3D matrix4 = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1, 0, 0), focalRadian * 180 / Math.PI));

            // Tilts the camera about X, then turns it about Y to the current angle.
            F = matrix3.Transform(F);
            F = matrix1.Transform(F);

            // Vector from the camera to the point, first in world space and then, after the
            // inverse rotations in reverse order, in camera space.
            Vector3D F_P = P - F;
            F_P = matrix2.Transform(F_P);
            F_P = matrix4.Transform(F_P);

            // Horizontal perspective factor. With zero tilt it is sqrt(D² - 1).
            double SCALE = Math.Cos(focalRadian) * Math.Sqrt(Math.Pow(D / Math.Cos(focalRadian), 2) - 1);
            // Perspective divide by depth; the item at the front projects to x = 0.
            double x_prime = (F_P.X * SCALE / F_P.Z);
            // With zero tilt this term is 0 and a point on the ring's plane projects to y = 0.
            double y_prime = (F_P.Y) + (Math.Cos(focalRadian) * Math.Sin(focalRadian) / D);
            y_prime *= D;
            y_prime /= F_P.Z;

            // With zero tilt, a front item with D = 7.25 gives -6.25 + 7.25 = 1, and the back item
            // gives -8.25 + 7.25 = -1.
            distance = F_P.Z + D;

            // Unit projections are scaled to pixels by the ring radius.
            return new Point((x_prime * radius), (y_prime * radius));
        }

        private Rect GetRectFromCenter(Point center, Size size)
        {
            // Top-left corner is the centre minus half the size, so an item of 100x40 at (300,
            // 200) starts at (250, 180).
            Point output = new Point(center.X, center.Y);
            output.Offset(-size.Width / 2, -size.Height / 2);

            return new Rect(output, size);
        }

        private double NormalizeAngle(double angle, double maxValue, double minValue)
        {
            // The loops below would never end for an infinite angle, so it is returned unchanged.
            if (Double.IsInfinity(angle))
            {
                return angle;
            }

            // Shifts by whole turns into (minValue, maxValue]. For example, 5 with range (-π, π]
            // becomes about -1.283.
            double output = angle;
            while (output > maxValue)
            {
                output -= 2 * Math.PI;
            }

            while (output <= minValue)
            {
                output += 2 * Math.PI;
            }

            return output;
        }

        private double NormalizeAngle(double angle, double maxValue)
        {
            // Range of one full turn ending at maxValue.
            return NormalizeAngle(angle, maxValue, maxValue - (2 * Math.PI));
        }

        private double NormalizeDistanceToCamera(double distance)
        {
            //radian with tiltAngle
            double RadianOfTiltAngle = DegreesToRadians(tiltAngle);

            // Scale and opacity factor from depth. It is 1 when distance is 1, because the
            // numerator and denominator are then equal with zero tilt, and it falls as the item
            // moves back.
            return Math.Cos(RadianOfTiltAngle) * (focalDistance / Math.Cos(RadianOfTiltAngle) - 1) / (focalDistance - distance);
        }

        /// <summary>
        /// Gets the z-index of the item given its distance.  Items further back get a lower index.
        /// </summary>
        private int GetIndexFromAngle(double distance)
        {
            // Acos(1) = 0 is normalized to 2π, and Acos(-1) = π. The distance from π is therefore
            // π at the front and 0 at the back.
            double angle = NormalizeAngle(Math.Acos(distance), 2 * Math.PI, 0);
            // Spreads depth into integers, scaled by item count and arc. With 4 items and a 360
            // degree arc, the front item gets floor(π·4·3600/(2π)) = 7200 and the back item gets
            // 0.
            return (int)(Math.Floor(Math.Abs(Math.PI - angle) * (realChildrenList.Count) * ASPECT_FACTOR * 36 / DegreesToRadians(DisplayArc)));
        }
        
        /// <summary>
        /// Gets the angle distance between two angles
        /// </summary>
        /// <param name="angle1">Angle 1</param>
        /// <param name="angle2">Angle 2</param>
        /// <returns>The distance between the two angles, always a number between 0 and PI</returns>
        private double GetAngleDistance(double angle1, double angle2)
        {
            // Raw difference, wrapped below into [-π, π] before the sign is dropped. For example,
            // 0.1 and 6.2 differ by -6.1, which wraps to about 0.183.
            double output = angle1 - angle2;

            while (output < -Math.PI)
            {
                output += 2 * Math.PI;
            }

            while (output > Math.PI)
            {
                output -= 2 * Math.PI;
            }

            return Math.Abs(output);
        }

        /// <summary>
        /// Gets whether the angle is within a certain range
        /// </summary>
        /// <remarks>Takes into account over/under rotation</remarks>
        /// <param name="angle"></param>
        /// <param name="minAngle"></param>
        /// <param name="maxAngle"></param>
        /// <returns></returns>
        private bool IsAngleInRange(double angle, double minAngle, double maxAngle)
        {
            //Angle is in range
            if (angle < maxAngle && angle > minAngle)
            {
                return true;
            }

            //Angle + 2PI is in range

            if ((angle + 2 * Math.PI) < maxAngle && (angle + 2 * Math.PI) > minAngle)
            {
                return true;
            }

            if ((angle - 2 * Math.PI) < maxAngle && (angle - 2 * Math.PI) > minAngle)
            {
                return true;
            }

            //No over/underrotation is in range
            return false;
        }

        private double DegreesToRadians(double degrees)
        {
            // For example, 180 degrees gives π.
            return (degrees / 180) * Math.PI;
        }

        private void UpdateChildrenAngles()
        {
            // Evenly spaced slots in list order; 4 items get 0, π/2, π and 3π/2. With no items the
            // loop does nothing.
            double rotationPerChild = (2 * Math.PI) / realChildrenList.Count;
            int index = 0;
            foreach (FrameworkElement elem in realChildrenList)
            {
                double startingAngle = index * rotationPerChild;
                SetChildAngle(elem, startingAngle);
                index++;
            }

            // Camera distance grows as the item count falls and scales with the arc. With 4 items
            // and a 360 degree arc it is (1 + 100/16) · 1 = 7.25.
            this.focalDistance = (1 + (ASPECT_FACTOR / (Math.Pow(realChildrenList.Count, 2)))) * (this.DisplayArc / 360);
        }
        #endregion
    }
}
